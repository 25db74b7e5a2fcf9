namespace ZenteLio
{
    using System.ComponentModel;
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Messages;

    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            Messenger.Default.Register<ShowApplicationMessage>(this, msg =>
            {
                Show();
                Activate();
            });
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Closing only hides the window: the program goes on in the tray until Exit.
            e.Cancel = true;
            Hide();
        }
    }
}
