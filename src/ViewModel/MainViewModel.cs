/*
 * Holds the main window's visibility flags and switches them in response to messenger traffic.
 * Selecting a video shows the details pane, selecting an upload shows the preview pane, and login
 * messages open or close the login view. The details and preview flags cannot both be true,
 * because both setters go through SetVideoPreviewMode, which writes the two backing fields
 * together. The navigation commands set the uploads flag where needed and broadcast a message for
 * other view models to act on. The login view starts visible when AccountProvider has no current
 * account.
 */
using GalaSoft.MvvmLight;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using ZenteLio.Messages;
using GalaSoft.MvvmLight.Messaging;
using ZenteLio.Helpers;

namespace ZenteLio.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        #region Control properties

        private bool isVideoDetailsVisible;
        public bool IsVideoDetailsVisible
        {
            get
            {
                return this.isVideoDetailsVisible;
            }
            set
            {
                // Any assignment here turns the preview off, and assigning false hides both panes.
                SetVideoPreviewMode(false, value);
            }
        }

        private bool isVideoPreviewVisible;
        public bool IsVideoPreviewVisible
        {
            get
            {
                return this.isVideoPreviewVisible;
            }
            set
            {
                // Likewise, any assignment clears the details flag. For example, assigning true
                // gives preview true and details false.
                SetVideoPreviewMode(value, false);
            }
        }

        private bool isLoginViewVisible;
        public bool IsLoginViewVisible
        {
            get
            {
                return this.isLoginViewVisible;
            }
            set
            {
                this.isLoginViewVisible = value;
                RaisePropertyChanged("IsLoginViewVisible");
            }
        }

        private bool isUploadsVisible;
        public bool IsUploadsVisible
        {
            get
            {
                return this.isUploadsVisible;
            }
            set
            {
                this.isUploadsVisible = value;
                RaisePropertyChanged("IsUploadsVisible");
            }
        }

        #endregion

        public ICommand ShowUploadsCommand
        {
            get;
            set;
        }

        public ICommand ShowVideosCommand
        {
            get;
            set;
        }

        public ICommand ShowApplicationCommand
        {
            get;
            set;
        }

        public MainViewModel()
        {
            // Runs once at construction, so it reflects the account state at that moment only.
            InitLogin();

            Messenger.Default.Register<VideoSelectedMessage>(this, (videoSelectedMessage) =>
            {
                IsVideoDetailsVisible = true;
            });

            Messenger.Default.Register<VideoUploadSelectedMessage>(this, (videoSelectedMessage) =>
            {
                IsVideoPreviewVisible = true;
            });

            // Any close message hides the login view, whether it reports a login or a dismissal.
            Messenger.Default.Register<CloseLoginViewMessage>(this, (msg) =>
            {
                IsLoginViewVisible = false;
            });

            Messenger.Default.Register<OpenLoginDialogMessage>(this, (msg) =>
            {
                IsLoginViewVisible = true;
            });

            // IsUploadsVisible is the only state this view model keeps for the uploads/videos
            // switch, and ShowVideosCommand sets it back to false.
            ShowUploadsCommand = new RelayCommand(() =>
            {
                this.IsUploadsVisible = true;
                Messenger.Default.Send<ShowUploadsMessage>(new ShowUploadsMessage());
            });

            ShowVideosCommand = new RelayCommand(() =>
            {
                this.IsUploadsVisible = false;
                Messenger.Default.Send<ShowVideosMessage>(new ShowVideosMessage());
            });

            // Changes no local state; the message alone carries the request.
            ShowApplicationCommand = new RelayCommand(() =>
            {
                Messenger.Default.Send<ShowApplicationMessage>(new ShowApplicationMessage());
            });
        }

        private void InitLogin()
        {
            this.IsLoginViewVisible = (AccountProvider.Current == null);
        }

        /// <summary>
        /// Writes both fields before raising either notification, so a binding that reacts to the
        /// first notification never sees both flags true.
        /// </summary>
        private void SetVideoPreviewMode(bool showPreview, bool showDetails)
        {
            this.isVideoPreviewVisible = showPreview;
            this.isVideoDetailsVisible = showDetails;
            RaisePropertyChanged("IsVideoPreviewVisible");
            RaisePropertyChanged("IsVideoDetailsVisible");
        }
    }
}
