namespace ZenteLio.Views.Dialogs
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    using GalaSoft.MvvmLight.Messaging;

    using ZenteLio.Helpers;
    using ZenteLio.Messages;
    using ZenteLio.ViewModel.Dialogs;

    /// <summary>
    ///     A kind of web control used for providing login into vzaar.
    /// </summary>
    public partial class ViewLogin
    {
        /// <summary>
        ///     Gets ViewModel.
        /// </summary>
        public ViewLoginViewModel ViewModel
        {
            get
            {
                // Null when the DataContext is missing or is not a ViewLoginViewModel, so the
                // handlers that use this property need the DataContext set before any navigation
                // starts.
                return this.DataContext as ViewLoginViewModel;
            }
        }

        /// <summary>
        ///     Gets or sets ViewLoginViewModel.
        /// </summary>
        public ViewLoginViewModel ViewLoginViewModel { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ViewLogin" /> class.
        /// </summary>
        public ViewLogin()
        {
            this.InitializeComponent();
            // Read once, at construction. A DataContext assigned later is not picked up here,
            // though the ViewModel property above does see it.
            this.ViewLoginViewModel = this.DataContext as ViewLoginViewModel;

            this.browserWindow.Navigating += this.BrowserWindowOnNavigating;
            this.browserWindow.Navigated += this.BrowserWindowOnNavigated;
            this.browserWindow.LoadCompleted += this.BrowserWindowOnLoadCompleted;

            // Opening the dialog reloads the login page, so each attempt starts from a fresh form
            // and not from a stale or success page.
            Messenger.Default.Register<OpenLoginDialogMessage>(
                this,
                (OpenLoginDialogMessage message) =>
                    {
                        this.InitNavigation();
                    });

            // Closing the view also resets the browser to the login page, ready for the next time
            // it opens.
            Messenger.Default.Register<CloseLoginViewMessage>(
                this,
                (CloseLoginViewMessage message) =>
                    {
                        this.InitNavigation();
                    });

            // Loaded can fire more than once, for example on re-parenting; each time reloads the
            // login page.
            this.Loaded += (sender, args) => this.InitNavigation();
        }

        /// <summary>
        ///     Handles WebBrowser LoadCompleted event.
        /// </summary>
        /// <param name="sender">
        ///     Sender
        /// </param>
        /// <param name="navigationEventArgs">
        ///     Parameters
        /// </param>
        private void BrowserWindowOnLoadCompleted(object sender, NavigationEventArgs navigationEventArgs)
        {
            // Document is a COM object with no managed type here, so it is reached through dynamic
            // late binding. It is null before any page has loaded.
            dynamic activeX = this.browserWindow.Document;
            if (activeX != null)
            {
                // Turns off the page's own scrollbars so the login form fits the control without
                // them.
                activeX.documentElement.style.overflow = "hidden";
            }
        }

        /// <summary>
        ///     Init navigation to login page.
        /// </summary>
        private void InitNavigation()
        {
            this.browserWindow.Navigate(Constants.LoginUrl);
        }

        /// <summary>
        ///     Handles WebBrowser Navigating event.
        /// </summary>
        /// <param name="sender">
        ///     Sender
        /// </param>
        /// <param name="navigatingCancelEventArgs">
        ///     Parameters
        /// </param>
        private void BrowserWindowOnNavigating(object sender, NavigatingCancelEventArgs navigatingCancelEventArgs)
        {
            // Set before the Uri checks; it is cleared in the Navigated handler, or below for the
            // navigations that are cancelled, as Navigated does not follow them.
            this.ViewModel.IsLoading = true;

            if (navigatingCancelEventArgs.Uri == null)
            {
                return;
            }

            if (navigatingCancelEventArgs.Uri != null
                && navigatingCancelEventArgs.Uri.Scheme.Equals("javascript", StringComparison.OrdinalIgnoreCase))
            {
                // javascript: URIs are cancelled and never run inside the embedded browser.
                navigatingCancelEventArgs.Cancel = true;
                this.ViewModel.IsLoading = false;
                return;
            }

            if (navigatingCancelEventArgs.Uri.OriginalString.StartsWith(
                "vzaar://success/",
                StringComparison.OrdinalIgnoreCase))
            {
                string profile = null;
                string hash = null;

                string queryString =
                    navigatingCancelEventArgs.Uri.OriginalString.Substring("vzaar://success/".Length);

                string[] parts =
                    queryString.Split(new[] { '&' });
                // Anything other than exactly two '&'-separated pairs leaves both values null. A
                // value containing '=' also splits into more than two pieces and is dropped.
                if (parts.Length == 2)
                {
                    string[] part0 = parts[0].Split(new[] { '=' });
                    if (part0.Length == 2)
                    {
                        profile = part0[1];
                    }

                    string[] part1 = parts[1].Split(new[] { '=' });
                    if (part1.Length == 2)
                    {
                        hash = part1[1];
                    }
                }

                // Always cancelled, even when parsing fails, so the browser never tries to load
                // the custom scheme itself.
                navigatingCancelEventArgs.Cancel = true;
                this.ViewModel.IsLoading = false;

                if (!string.IsNullOrEmpty(profile) && !string.IsNullOrEmpty(hash))
                {
                    this.ViewLoginViewModel.LoggedInCommand.Execute(new KeyValuePair<string, string>(profile, hash));
                }
            }
        }

        /// <summary>
        ///     Handles WebBrowser Navigated event.
        /// </summary>
        /// <param name="sender">
        ///     Sender
        /// </param>
        /// <param name="navigationEventArgs">
        ///     Parameters
        /// </param>
        private void BrowserWindowOnNavigated(object sender, NavigationEventArgs navigationEventArgs)
        {
            this.ViewModel.IsLoading = false;
            // Applied again after every navigation because each new page supplies a new Document
            // to query. With Silent set, script error dialogs are not shown.
            SetSilent(this.browserWindow, true);
        }

        /// <summary>
        /// Sets the silent property.
        /// </summary>
        /// <param name="browser">
        /// The browser.
        /// </param>
        /// <param name="silent">
        /// The silent.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If no browser provided
        /// </exception>
        /// <see cref="http://stackoverflow.com/questions/153167/how-can-i-use-a-wpf-webbrowser-control-without-it-displaying-script-errors" />
        private static void SetSilent(System.Windows.Controls.WebBrowser browser, bool silent)
        {
            if (browser == null)
            {
                throw new ArgumentNullException("browser");
            }

            // get an IWebBrowser2 from the document
            IOleServiceProvider sp = browser.Document as IOleServiceProvider;
            if (sp != null)
            {
                // The IWebBrowserApp service id paired with the IWebBrowser2 interface id; the
                // call returns the browser object behind the document.
                Guid IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                Guid IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");

                object webBrowser;
                // The HRESULT is not checked; a failed call is detected only by the null result
                // below.
                sp.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                if (webBrowser != null)
                {
                    // Silent is set through an IDispatch property put because the object has no
                    // managed interface here.
                    webBrowser.GetType().InvokeMember(
                        "Silent",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                        | System.Reflection.BindingFlags.PutDispProperty,
                        null,
                        webBrowser,
                        new object[] { silent });
                }
            }
        }

        /// <summary>
        ///     IOleServiceProvider Interface.
        /// </summary>
        [ComImport]
        [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleServiceProvider
        {
            /// <summary>
            /// The query service.
            /// </summary>
            /// <param name="guidService">
            /// The guid service.
            /// </param>
            /// <param name="riid">
            /// The riid.
            /// </param>
            /// <param name="ppvObject">
            /// The ppv object.
            /// </param>
            /// <returns>
            /// The <see cref="int"/>.
            /// </returns>
            [PreserveSig]
            int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }
    }
}
