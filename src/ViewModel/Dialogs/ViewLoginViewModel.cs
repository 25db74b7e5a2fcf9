/*
 * Backs the login dialog. Both commands end the dialog by sending a CloseLoginViewMessage on the
 * default messenger: one carries the logged-in username and auth key, the other carries nothing.
 * Closing without logging in is allowed only once at least one account exists in
 * AccountProvider.All.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ZenteLio.Messages;
using ZenteLio.Helpers;
using GalaSoft.MvvmLight.Messaging;

namespace ZenteLio.ViewModel.Dialogs
{
    public class ViewLoginViewModel : ViewModelBase
    {
        #region Control properties

        private bool isLoading;
        public bool IsLoading
        {
            get
            {
                return this.isLoading;
            }
            set
            {
                this.isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        #endregion

        #region Commands

        public ICommand CloseCommand
        {
            get;
            private set;
        }

        public ICommand LoggedInCommand
        {
            get;
            private set;
        }

        #endregion

        public ViewLoginViewModel()
        {
            // The can-execute check reads AccountProvider.All again on each query, so the close
            // button stays disabled while no account is stored.
            CloseCommand = new RelayCommand(CloseDialog, () => AccountProvider.All.Count > 0);
            LoggedInCommand = new RelayCommand<KeyValuePair<string, string>>(HandleLoggedInCommand);
        }

        /// <summary>
        /// The pair's Key is taken as the username and its Value as the auth key.
        /// </summary>
        private void HandleLoggedInCommand(KeyValuePair<string, string> login)
        {
            Messenger.Default.Send<CloseLoginViewMessage>(new CloseLoginViewMessage() { LoggedIn = true, AuthKey = login.Value, Username = login.Key });
        }

        private void CloseDialog()
        {
            // Sends a message with no login data set, which receivers can tell apart from a login
            // because LoggedIn is not set to true.
            Messenger.Default.Send<CloseLoginViewMessage>(new CloseLoginViewMessage());
        }
    }
}
