namespace ZenteLio.Views
{
    using System.Windows;
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Messages;
    using ZenteLio.Model;

    public partial class ViewAccountsSelector
    {
        public ViewAccountsSelector()
        {
            // The list comes from the XAML; the code-behind only sends the Remove of an account.
            this.InitializeComponent();
        }

        private void RemoveAccount_OnClick(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send(new DeleteAccountMessage { Account = ((FrameworkElement)sender).DataContext as Account });
        }
    }
}
