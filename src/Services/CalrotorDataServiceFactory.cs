/*
 * Returns a data service bound to AccountProvider.Current, or null when no account is current.
 */
using ZenteLio.Helpers;

namespace ZenteLio.Services
{
    public static class CalrotorDataServiceFactory
    {
        public static ICalrotorDataService CreateNew()
        {
            return AccountProvider.Current != null ? new CalrotorDataService(AccountProvider.Current) : null;
        }
    }
}
