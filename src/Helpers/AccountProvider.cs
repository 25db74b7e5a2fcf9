/*
 * Keeps the current account and the account list in shared static state; setting a non-null
 * current account requests user details to fill in its maximum upload size.
 */
namespace ZenteLio.Helpers
{
    using System.Collections.Generic;
    using ZenteLio.Model;
    using ZenteLio.Services;

    public static class AccountProvider
    {
        static Account _currentAccount;

        public static Account Current
        {
            get { return _currentAccount; }
            set
            {
                _currentAccount = value;

                if (_currentAccount != null)
                {
                    PopulateServerAccountData(_currentAccount);
                }
            }
        }

        public static IList<Account> All { get; set; }

        static void PopulateServerAccountData(Account value)
        {
            // The callback writes to the captured account object, even if Current has since been
            // reassigned.
            CalrotorDataServiceFactory.CreateNew().GetUserDetails(
                u => value.MaxUploadFileSizeBytes = u.GetMaxFileSize());
        }
    }

}
