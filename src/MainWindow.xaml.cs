namespace ZenteLio
{
    using System.ComponentModel;
    using System.Windows;
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Helpers;
    using ZenteLio.Messages;
    using ZenteLio.Views.Dialogs;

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

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!VersionHelper.IsNewerVersionPublished()) return;
            // Yes hides the dialog, which ends ShowDialog; it is closed then.
            var versionCheck = new VersionCheck { Owner = this };
            versionCheck.ShowDialog();
            versionCheck.Close();
        }

        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Closing only hides the window: the program goes on in the tray until Exit.
            e.Cancel = true;
            Hide();
        }
    }
}
