/*
 * Keeps the selector's account list in step with AccountProvider and the stored profiles. A login
 * for a new username adds the account to both lists, saves it, makes it current and selects it. A
 * delete message removes the account everywhere and falls back to the first remaining account, or
 * requests the login dialog when none remain. Picking an account makes it current and broadcasts
 * the change.
 */
using GalaSoft.MvvmLight;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using ZenteLio.Model;
using ZenteLio.Helpers;
using GalaSoft.MvvmLight.Messaging;
using ZenteLio.Messages;
using ZenteLio.Services;
using System.Linq;

namespace ZenteLio.ViewModel
{
    public class ViewAccountSelectorViewModel : ViewModelBase
    {
        #region Commands

        public ICommand SelectedAccountChangedCommand
        {
            get;
            set;
        }

        #endregion

        #region Properties

        public ObservableCollection<Account> Accounts 
        {
            get;
            set;
        }

        private int selectedIndex;
        public int SelectedIndex
        {
            get
            {
                return this.selectedIndex;
            }
            set
            {
                this.selectedIndex = value;
                RaisePropertyChanged("SelectedIndex");
            }
        }

        #endregion

        #region Ctor

        public ViewAccountSelectorViewModel()
        {
            SelectedIndex = 0;
            SelectedAccountChangedCommand = new RelayCommand<Account>(ChangeAccount);
            // Copies AccountProvider.All at construction. Later changes are mirrored by AddAccount
            // and RemoveAccount, not by binding.
            Accounts = new ObservableCollection<Account>(AccountProvider.All);

            Messenger.Default.Register<CloseLoginViewMessage>(this, msg =>
            {
                // Usernames already in the list are ignored, so logging in again to an existing
                // account neither duplicates it nor switches to it.
                if (msg.LoggedIn && Accounts.All(a => a.Username != msg.Username))
                {
                    var account = new Account() { Username = msg.Username, AuthKey = msg.AuthKey };
                    AddAccount(account);
                    AccountProvider.Current = account;
                    // The new account was appended, so it is at the last index, for example index
                    // 2 after adding a third account.
                    SelectedIndex = Accounts.Count - 1;
                }
            });

            Messenger.Default.Register<DeleteAccountMessage>(this, msg =>
            {
                if (msg.Account == null)
                    return;

                // The selection is cleared before removal so the selector does not point at the
                // row being removed.
                SelectedIndex = -1;
                RemoveAccount(msg.Account);

                if (Accounts.Count > 0)
                {
                    AccountProvider.Current = Accounts[0];
                    SelectedIndex = 0;
                    return;
                }

                // With no accounts left, Current keeps its previous value and the login dialog is
                // requested.
                Messenger.Default.Send<OpenLoginDialogMessage>(new OpenLoginDialogMessage());
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the shared list, then the visible list, then the stored profile.
        /// </summary>
        private void AddAccount(Account account)
        {
            AccountProvider.All.Add(account);
            Accounts.Add(account);
            ProfileManager.Save(account);
        }

        private void RemoveAccount(Account account)
        {
            AccountProvider.All.Remove(account);
            Accounts.Remove(account);
            ProfileManager.Delete(account);
        }

        private void ChangeAccount(Account account)
        {
            // Current is set before the message goes out, so receivers that read
            // AccountProvider.Current see the new account.
            AccountProvider.Current = account;
            Messenger.Default.Send<SelectedAccountChangedMessage>(new SelectedAccountChangedMessage() { SelectedAccount = account });
        }

        #endregion
    }
}
