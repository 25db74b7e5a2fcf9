/*
 * Code-behind for the upload selection window: it takes its view model from the DataContext, and
 * on Loaded it removes the system-menu bit from the native window style. Init hands the file list
 * to the view model's InitCommand, then selects the first entry of videosList.
 */
namespace ZenteLio.Views.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using GalaSoft.MvvmLight.Command;
    using ZenteLio.ViewModel.Dialogs;

    /// <summary>
    ///     Interaction logic for ViewUploadSelection.xaml
    /// </summary>
    public partial class ViewUploadSelection
    {
        public ViewUploadSelectionViewModel ViewUploadSelectionViewModel { get; set; }

        public ViewUploadSelection()
        {
            this.InitializeComponent();
            this.ViewUploadSelectionViewModel = this.DataContext as ViewUploadSelectionViewModel;
            // Deferred to Loaded because WindowInteropHelper returns a zero handle until the
            // native window exists.
            this.Loaded += (sender, args) => this.SetNativeStyle();
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        private const int GWL_STYLE = -16;

        private const int WS_SYSMENU = 0x80000;

        public void Init(IEnumerable<string> files)
        {
            this.ViewUploadSelectionViewModel.InitCommand.Execute(files);
            this.videosList.SelectedIndex = 0;
        }

        private void SetNativeStyle()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Reads the current style, clears only WS_SYSMENU (0x80000, bit 19) by AND-ing with
            // its complement, and writes the other bits back unchanged.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~(uint)WS_SYSMENU);
        }
    }
}
