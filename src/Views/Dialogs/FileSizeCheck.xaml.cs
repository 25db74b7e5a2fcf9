using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ZenteLio.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for FileSizeCheck.xaml
    /// </summary>
    public partial class FileSizeCheck
    {
        public List<string> Files { get; set; }

        public string MaxUploadSizeString { get; set; }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        private const int GwlStyle = -16;
        private const int WsSysmenu = 0x00080000;
        public FileSizeCheck()
        {
            InitializeComponent();
            // Waits for Loaded because the native window handle does not exist before the window
            // is shown.
            Loaded += (sender, args) => SetNativeStyle();
            // The caller fills Files and MaxUploadSizeString before ShowDialog, so they are bound
            // when the dialog loads.
            Loaded += (sender, args) => DataContext = this;
        }

        private void ButtonOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Hidden rather than closed, so ShowDialog returns and the caller's Close ends it.
            Hide();
        }

        private void SetNativeStyle()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Clears WS_SYSMENU from the window style, removing the title-bar system menu and its
            // close button.
            SetWindowLong(hwnd, GwlStyle, GetWindowLong(hwnd, GwlStyle) & ~((uint)WsSysmenu));
        }
    }
}
