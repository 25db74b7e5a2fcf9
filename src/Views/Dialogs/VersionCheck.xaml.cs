/*
 * Prompt dialog whose Yes button starts the installer download through the shell and then hides
 * the window. Once the window has loaded, it clears the WS_SYSMENU bit from its native window
 * style, which removes the title-bar system menu and its close button.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ZenteLio.Views.Dialogs
{
    public partial class VersionCheck
    {

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        private const int GwlStyle = -16;
        private const int WsSysmenu = 0x00080000;
        public VersionCheck()
        {
            InitializeComponent();
            // Deferred to Loaded so that WindowInteropHelper has a real native handle to restyle.
            Loaded += (sender, args) => SetNativeStyle();
        }

        private void ButtonYes_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start("https://downloads.example/app/uploader/win/setup.exe");
            // Hiding the window ends ShowDialog and returns control to the caller.
            Hide();
        }

        private void SetNativeStyle()
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // Reads the current style, masks out only WS_SYSMENU and writes it back, so the other
            // style bits are kept.
            SetWindowLong(hwnd, GwlStyle, GetWindowLong(hwnd, GwlStyle) & ~((uint)WsSysmenu));
        }
    }
}
