/*
 * Drives the sign-in, account-selector and delete flows through their view models and the
 * messenger. It checks the shared AccountProvider lists and the saved profiles. Each test starts
 * with no accounts and a fresh messenger, and signs in under a name unique to that test. When the
 * test is done, it removes the saved profiles that carry that prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Xunit;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.Model;
using ZenteLio.Services;
using ZenteLio.ViewModel;
using ZenteLio.ViewModel.Dialogs;

namespace ZenteLio.Tests
{
    public class AccountTests : IDisposable
    {
        private readonly TestStore store = new TestStore();
        private readonly string name = "user-" + Guid.NewGuid();
        private readonly ViewAccountSelectorViewModel selector;
        private readonly ViewLoginViewModel login = new ViewLoginViewModel();

        public AccountTests()
        {
            // Field initialisers have already run, so the login view model exists. The selector is
            // made only after the lists are emptied, so it starts with no accounts.
            AccountProvider.All = new List<Account>();
            AccountProvider.Current = null;
            selector = new ViewAccountSelectorViewModel();
        }

        public void Dispose()
        {
            // Every profile whose name starts with this test's prefix, the -1 and -2 ones
            // included, is deleted so that later tests and runs don't load it.
            foreach (var account in ProfileManager.Load().Where(a => a.Username.StartsWith(name)))
            {
                ProfileManager.Delete(account);
            }
        }

        private Account SignIn(string user)
        {
            // The pair carries the user name and the key; the tests expect the new account to be
            // current afterwards.
            login.LoggedInCommand.Execute(new KeyValuePair<string, string>(user, "key"));
            return AccountProvider.Current;
        }

        [Fact]
        public void SigningInAddsSavesAndSelectsTheAccountOnceAndThenLetsTheLoginClose()
        {
            Assert.False(login.CloseCommand.CanExecute(null));

            var account = SignIn(name);

            Assert.Equal(name, account.Username);
            Assert.Equal("key", account.AuthKey);
            Assert.Equal(new[] { account }, selector.Accounts);
            Assert.Equal(0, selector.SelectedIndex);
            Assert.Equal("key", ProfileManager.Load().Single(a => a.Username == name).AuthKey);
            Assert.True(login.CloseCommand.CanExecute(null));

            // Signing in again under the same name, even with another key, must not add a second
            // account or replace the current one.
            login.LoggedInCommand.Execute(new KeyValuePair<string, string>(name, "other"));
            Assert.Single(selector.Accounts);
            Assert.Same(account, AccountProvider.Current);
        }

        [Fact]
        public void DeletingAnAccountSelectsTheFirstLeftAndDeletingTheLastOpensTheLogin()
        {
            var first = SignIn(name + "-1");
            var second = SignIn(name + "-2");
            var loginOpened = 0;
            Messenger.Default.Register<OpenLoginDialogMessage>(this, msg => loginOpened++);

            Messenger.Default.Send(new DeleteAccountMessage { Account = first });
            Assert.Equal(new[] { second }, selector.Accounts);
            Assert.Equal(new[] { second }, AccountProvider.All);
            Assert.Same(second, AccountProvider.Current);
            Assert.DoesNotContain(ProfileManager.Load(), a => a.Username == first.Username);
            Assert.Equal(0, loginOpened);

            // Deleting the only account left empties the selector and sends exactly one
            // OpenLoginDialogMessage.
            Messenger.Default.Send(new DeleteAccountMessage { Account = second });
            Assert.Empty(selector.Accounts);
            Assert.Equal(1, loginOpened);
        }

        [Fact]
        public void ChoosingAnAccountMakesItCurrentAndTellsTheOthers()
        {
            var first = SignIn(name + "-1");
            SignIn(name + "-2");
            Account told = null;
            Messenger.Default.Register<SelectedAccountChangedMessage>(this, msg => told = msg.SelectedAccount);

            selector.SelectedAccountChangedCommand.Execute(first);

            Assert.Same(first, AccountProvider.Current);
            Assert.Same(first, told);
        }
    }
}
