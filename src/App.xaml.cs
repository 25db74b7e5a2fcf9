/*
 * Sets the program up at startup. Settings from the config file can replace the built-in URLs, the
 * saved accounts are loaded and the first one becomes current, and an exit message shuts the
 * program down.
 */
namespace ZenteLio
{
    using System.Configuration;
    using System.Linq;
    using System.Windows;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using ZenteLio.Helpers;
    using ZenteLio.Messages;
    using ZenteLio.Services;

    /// <summary>
    /// Loads the saved accounts before the main window is made, and ends the program on
    /// ExitApplicationMessage.
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherHelper.Initialize();
            // A key missing from the config file leaves the value already in Constants.
            Constants.LoginUrl = ConfigurationManager.AppSettings["LoginUrl"] ?? Constants.LoginUrl;
            Constants.LatestVersionUrl = ConfigurationManager.AppSettings["LatestVersionUrl"] ?? Constants.LatestVersionUrl;
            AccountProvider.All = ProfileManager.Load().ToList();
            // Null when no accounts are saved.
            AccountProvider.Current = AccountProvider.All.FirstOrDefault();
            Messenger.Default.Register<ExitApplicationMessage>(this, msg => Shutdown());
        }
    }
}
