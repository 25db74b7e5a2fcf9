/*
 * Shows the details of one selected video through a set of bindable properties. A video-selected
 * message starts a details request through the data service, and the callback copies the reply
 * into the properties, each of which raises a change notice under its string name. An
 * account-change message swaps in a new data service for later requests. One command opens the
 * video's web page from its id.
 */
using System.Diagnostics;
using System.Windows.Input;
using ZenteLio.Model.Video;
using ZenteLio.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using ZenteLio.Messages;

namespace ZenteLio.ViewModel
{
    public class ViewVideoDetailsViewModel : ViewModelBase
    {
        public ICommand LaunchBrowserVideoViewCommand { get; set; }

        // Properties -----------------------------------------------------

        private ICalrotorDataService vzaarDataService;
        /// <summary>
        /// Id of the newest request; each callback compares its own id to this to tell whether it
        /// is still current.
        /// </summary>
        private int requestedVideoId;
        
        private bool isLoading;
        /// <summary>
        /// Set true when a request starts and false only when the current request's reply is
        /// applied, so it stays true while a newer request is pending, and stays true if no reply
        /// ever arrives.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }
        
        private string title;
        /// <summary>
        /// Each setter raises PropertyChanged on every set, even when the value is unchanged, and
        /// names the property by a string that has to be kept in step with the property name on a
        /// rename.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        private string status;
        public string Status
        {
            get { return status; }
            set
            {
                status = value;
                RaisePropertyChanged("Status");
            }
        }

        private string uploaded;
        public string Uploaded
        {
            get { return uploaded; }
            set
            {
                uploaded = value;
                RaisePropertyChanged("Uploaded");
            }
        }

        private string playCount;
        /// <summary>
        /// Held as text; the callback fills it from the reply's play count through ToString.
        /// </summary>
        public string PlayCount
        {
            get { return playCount; }
            set
            {
                playCount = value;
                RaisePropertyChanged("PlayCount");
            }
        }

        private double duration;
        public double Duration
        {
            get { return duration; }
            set
            {
                duration = value;
                RaisePropertyChanged("Duration");
            }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }
        
        private string frameGrabImageUrl;
        public string FrameGrabImageUrl
        {
            get { return frameGrabImageUrl; }
            set
            {
                frameGrabImageUrl = value;
                RaisePropertyChanged("FrameGrabImageUrl");
            }
        }
        
        private VideoSize videoSize;
        /// <summary>
        /// Replaced by a new VideoSize built from the reply's width and height each time a reply is
        /// applied.
        /// </summary>
        public VideoSize VideoSize
        {
            get { return videoSize; }
            set
            {
                videoSize = value;
                RaisePropertyChanged("VideoSize");
            }
        }

        private string viewOnProviderButtonText;
        /// <summary>
        /// Holds plain "View" from the constructor until a reply arrives, then "View on " followed
        /// by the reply's provider name.
        /// </summary>
        public string ViewOnProviderButtonText
        {
            get { return viewOnProviderButtonText; }
            set
            {
                viewOnProviderButtonText = value;
                RaisePropertyChanged("ViewOnProviderButtonText");
            }
        }

        private int videoId;
        /// <summary>
        /// Set only when a reply is applied, not when a request starts, so during a new load it
        /// still names the previously shown video.
        /// </summary>
        public int VideoId
        {
            get { return videoId; }
            set
            {
                videoId = value;
                RaisePropertyChanged("VideoId");
            }
        }
        
        // Constructor ---------------------------------------------------

        public ViewVideoDetailsViewModel(ICalrotorDataService vzaarDataService)
        {
            // The service passed in is used until the first account change replaces it.
            this.vzaarDataService = vzaarDataService;

            // Every selection starts a new request. Only the reply for the latest selection fills
            // the panel.
            Messenger.Default.Register<VideoSelectedMessage>(this, videoSelectedMessage => PopulateVideoDetails(videoSelectedMessage.SelectedVideoId));

            Messenger.Default.Register<SelectedAccountChangedMessage>(this, HandleSelectedAccountChange);

            // The command expects an integer parameter; the id is formatted into a page address,
            // and Process.Start hands that address to the system's registered handler.
            LaunchBrowserVideoViewCommand = new RelayCommand<int>(id => Process.Start(string.Format("http://vzaar.com/videos/{0}", id)));
            ViewOnProviderButtonText = "View";
        }

        private void HandleSelectedAccountChange(SelectedAccountChangedMessage selectedAccountChangedMessage)
        {
            // The message's contents are not read; a fresh service from the factory serves every
            // later details request, and the values already shown are left as they are.
            vzaarDataService = CalrotorDataServiceFactory.CreateNew();
        }

        private void PopulateVideoDetails(int videoId)
        {
            // Set before the request so that a callback which runs at once and clears the flag is
            // not overwritten afterwards.
            IsLoading = true;
            // Must be set before the call: a callback that ran at once would otherwise compare
            // against the previous id and drop its own reply. For example, selecting video 3 and
            // then video 7 before 3's reply arrives sets this to 7, so the reply for 3 returns
            // early.
            requestedVideoId = videoId;
            vzaarDataService.GetVideoDetails(videoId, videoDetails =>
                                                          {
                                                              // A reply for an earlier selection is dropped.
                                                              if (videoId != requestedVideoId) return;
                                                              // Fields are copied one at a time, each raising its
                                                              // own change notice, and IsLoading is cleared last,
                                                              // after all of them are set.
                                                              VideoId = videoId;
                                                              ViewOnProviderButtonText =
                                                                  string.Format("View on {0}",
                                                                                videoDetails.ProviderName);
                                                              FrameGrabImageUrl = videoDetails.FramegrabUrl;
                                                              Title = videoDetails.Title;
                                                              Status = videoDetails.VideoStatusDescription;
                                                              PlayCount = videoDetails.PlayCount.ToString();
                                                              Description = videoDetails.Description;
                                                              Duration = videoDetails.Duration;
                                                              VideoSize = new VideoSize
                                                                              {
                                                                                  Width = videoDetails.Width,
                                                                                  Height = videoDetails.Height
                                                                              };
                                                              IsLoading = false;
                                                          });
        }
    }
}
