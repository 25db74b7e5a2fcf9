/*
 * Keeps the main window footer's text in step with messages on MvvmLight's default Messenger. A
 * user-details message sets the video count line, an upload-status message rebuilds the upload
 * line, and the show-videos and show-uploads messages choose which of the two is visible. The
 * constructor sets the starting values and the version text, registers the four handlers, and
 * builds a command that only sends an open-login-dialog message. Every property setter raises
 * PropertyChanged with its own name, so bound views refresh whenever a handler assigns a value.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows.Input;
using ZenteLio.Helpers;
using ZenteLio.Messages;

namespace ZenteLio.ViewModel
{
    public class ViewMainWindowFooterViewModel : ViewModelBase
    {
        private string videosSummary;

        public string VideosSummary
        {
            get
            {
                return this.videosSummary;
            }
            set
            {
                this.videosSummary = value;
                RaisePropertyChanged("VideosSummary");
            }
        }

        private string videoUploadSummary;
        public string VideoUploadSummary
        {
            get
            {
                return this.videoUploadSummary;
            }
            set
            {
                this.videoUploadSummary = value;
                RaisePropertyChanged("VideoUploadSummary");
            }
        }


        /// <summary>
        /// ShowVideosMessage sets this to true and ShowUploadsMessage sets it to false; it starts
        /// as true.
        /// </summary>
        private bool isVideoSummaryVisible;
        public bool IsVideoSummaryVisible
        {
            get
            {
                return this.isVideoSummaryVisible;
            }
            set
            {
                this.isVideoSummaryVisible = value;
                RaisePropertyChanged("IsVideoSummaryVisible");
            }
        }

        private string version;
        public string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
                RaisePropertyChanged("Version");
            }
        }

        public ICommand LaunchLoginWindowCommand { get; set; }
        public ViewMainWindowFooterViewModel()
        {
            this.IsVideoSummaryVisible = true;
            // Shown until the first VideoUploadsStatusChangedMessage arrives and replaces it.
            this.VideoUploadSummary = "No uploads";
            Helpers.Version version = VersionHelper.GetCurrentVersion();
            // Only the major and minor parts are used: major 2 and minor 5 give "v2.5".
            this.Version = string.Format("v{0}.{1}",
                version.MajorVersion, version.MinorVersion);
            // Each registration uses this instance as the recipient, and nothing here unregisters,
            // so the handlers run for every matching message sent after construction.
            Messenger.Default.Register<UserDetailsLoadedMessage>(this,
                (message) =>
                {
                    this.PopulateVideoSummary(message.VideoCount);
                });

            Messenger.Default.Register<VideoUploadsStatusChangedMessage>(this,
                 (message) =>
                 {
                     this.PopulateVideoSummary(message.Failed, message.Uploading, message.Uploaded);
                 });

            Messenger.Default.Register<ShowVideosMessage>(this,
                (message) =>
                {
                    this.IsVideoSummaryVisible = true;
                });

            Messenger.Default.Register<ShowUploadsMessage>(this,
                (message) =>
                {
                    this.IsVideoSummaryVisible = false;
                });

            LaunchLoginWindowCommand = new RelayCommand(() =>
            {
                Messenger.Default.Send(new OpenLoginDialogMessage());
            });
        }

        /// <summary>
        /// No singular form here: a count of 1 gives "1 videos".
        /// </summary>
        private void PopulateVideoSummary(int videoCount)
        {
            this.VideosSummary = string.Format("{0} videos", videoCount);
        }

        /// <summary>
        /// The uploading part is always present, even at zero, while the uploaded and failed parts
        /// are added only when their counts are above zero, always in that order. For example,
        /// failed 1, uploading 0 and uploaded 3 give "0 videos uploading, 3 videos uploaded, 1
        /// video failed".
        /// </summary>
        private void PopulateVideoSummary(int failedCount, int uploadingCount, int uploadedCount)
        {
            string summary = string.Format("{0} {1} uploading",
                uploadingCount,
                uploadingCount == 1 ? "video" : "videos");

            if (uploadedCount > 0)
            {
                summary = summary + string.Format(", {0} {1} uploaded", uploadedCount,
                    uploadedCount == 1 ? "video" : "videos");
            }

            if (failedCount > 0)
            {
                summary = summary + string.Format(", {0} {1} failed", failedCount,
                    failedCount == 1 ? "video" : "videos");
            }


            this.VideoUploadSummary = summary;
        }
    }
}
