/*
 * Keeps three filtered, sorted views over one shared collection of uploads for a notification
 * popup: in progress, completed, and cancelled or failed. Each view shows only items that are
 * still flagged recent. When a status-change message arrives, the flags are trimmed so each group
 * keeps at most its five newest recent items, and then all three views are refreshed on the UI
 * thread. The commands only send messenger messages and do no upload work here.
 */
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Linq;
using ZenteLio.Messages;
using ZenteLio.Model.Video;

namespace ZenteLio.ViewModel
{
    public class ViewNotifyPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared source for all three views; the views follow adds and removes on it, but they
        /// only re-check the status and IsRecent values their filters read when Refresh is called.
        /// </summary>
        private readonly ObservableCollection<VideoUpload> uploads;
        
        public ICommand NewUploadCommand { get; set; }
        public ICommand RetryUploadCommand { get; set; }
        public ICommand AbortUploadCommand { get; set; }
        public ICommand ExitApplicationCommand { get; set; }
        public ICommand ShowUploaderCommand { get; set; }

        private ListCollectionView completed;
        /// <summary>
        /// Created on first read and reused after that, so every read returns the same view object;
        /// the cast in the filter assumes every item is a VideoUpload.
        /// </summary>
        public ListCollectionView CompletedItems
        {
            get
            {
                if (completed == null)
                {
                    completed = new ListCollectionView(uploads)
                                    {
                                        Filter = o => completedFilter((VideoUpload) o),
                                        CustomSort = new VideoUploadComparer()
                                    };    
                }
                
                return completed;
            }
        }

        /// <summary>
        /// Each filter also requires IsRecent, so an item the trimming step marks as not recent
        /// drops out of every view, whatever its status, and nothing in this class sets the flag
        /// back to true.
        /// </summary>
        readonly Func<VideoUpload, bool> uploadFilter = upload => upload.VideoUploadStatus == VideoUploadStatus.InProgress && upload.IsRecent;

        readonly Func<VideoUpload, bool> completedFilter = upload => upload.VideoUploadStatus == VideoUploadStatus.Completed && upload.IsRecent;

        /// <summary>
        /// Errors and cancellations form one group, so they also share one five-item limit.
        /// </summary>
        readonly Func<VideoUpload, bool> cancelledFilter = upload => (upload.VideoUploadStatus == VideoUploadStatus.Cancelled || upload.VideoUploadStatus == VideoUploadStatus.Error) && upload.IsRecent;

        private ListCollectionView cancelled;
        public ListCollectionView CancelledItems
        {
            get
            {
                if (cancelled == null)
                {
                    cancelled = new ListCollectionView(uploads)
                                    {
                                        Filter = o => cancelledFilter((VideoUpload) o),
                                        CustomSort = new VideoUploadComparer()
                                    };
                }
                
                return cancelled;
            }
        }

        private ListCollectionView uploading;
        public ListCollectionView UploadingItems
        {
            get
            {
                if (uploading == null)
                {
                    uploading = new ListCollectionView(uploads)
                                    {
                                        Filter = o => uploadFilter((VideoUpload) o),
                                        CustomSort = new VideoUploadComparer()
                                    };
                }
                
                return uploading;
            }
        }

        /// <summary>
        /// Starts with an empty collection, and nothing in this class adds items to it.
        /// </summary>
        public ViewNotifyPopupViewModel() : this(new ObservableCollection<VideoUpload>())
        {
        }
        
        public ViewNotifyPopupViewModel(ObservableCollection<VideoUpload> uploads)
        {
            this.uploads = uploads;

            // Any status-change message, whatever its content, triggers a full trim and refresh.
            Messenger.Default.Register<VideoUploadsStatusChangedMessage>(this, msg => RefreshAllCollections());
            
            InitCommands();
        }

        private void InitCommands()
        {
            // Abort and retry take the upload as the command parameter and pass it on unchanged in
            // the message.
            AbortUploadCommand = new RelayCommand<VideoUpload>(videoUpload => Messenger.Default.Send(new AbortVideoUploadMessage{VideoUpload = videoUpload}));
            RetryUploadCommand = new RelayCommand<VideoUpload>(videoUpload => Messenger.Default.Send(new RetryVideoUploadMessage{VideoUpload = videoUpload}));
            ExitApplicationCommand = new RelayCommand(() => Messenger.Default.Send(new ExitApplicationRequestedMessage()));
            ShowUploaderCommand = new RelayCommand(() => Messenger.Default.Send(new ShowApplicationMessage()));
            // Sends the show message before the selector message, so the window is asked to appear
            // before the upload selector opens.
            NewUploadCommand = new RelayCommand(() =>
                                                    {
                                                        Messenger.Default.Send(new ShowApplicationMessage());
                                                        Messenger.Default.Send(new OpenUploadSelectorMessage());
                                                    });
        }

        private void RefreshAllCollections()
        {
            // CheckBeginInvokeOnUI runs the work at once when already on the UI thread and queues
            // it to the dispatcher otherwise, so messages sent from a background thread still
            // touch the views on the UI thread; DispatcherHelper must have been initialized first.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Flags are trimmed before the refreshes so that items pushed out vanish from the
                // views in the same pass.
                UpdateRecentFlag();
                CompletedItems.Refresh();
                UploadingItems.Refresh();
                CancelledItems.Refresh();
            });
        }

        private void UpdateRecentFlag()
        {
            UpdateRecentFlagFor(uploadFilter);
            UpdateRecentFlagFor(completedFilter);
            UpdateRecentFlagFor(cancelledFilter);
        }

        private void UpdateRecentFlagFor(Func<VideoUpload, bool> predicate)
        {
            // The predicate already requires IsRecent, so only items that are still recent are
            // counted. Sorting newest first and skipping five leaves the older ones: with seven
            // recent completed items, the two with the smallest LastUpdatedTicks are set not
            // recent, and with five or fewer nothing changes. Items with equal ticks keep their
            // collection order, since the sort is stable.
            foreach (var upload in uploads.Where(predicate).OrderByDescending((u) => u.LastUpdatedTicks).Skip(5))
            {
                upload.IsRecent = false;
            }
        }

        
    }
}
