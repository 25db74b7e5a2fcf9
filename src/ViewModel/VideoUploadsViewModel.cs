/*
 * Owns the upload queue. Uploads arrive by messenger from the selection dialog, are added to
 * Uploads and are passed to an IUploadManager. Each event from the manager refreshes a sorted,
 * grouped view and broadcasts aggregate counts. Retry and abort requests arrive either as commands
 * or as messages and go straight to the manager. The manager is created in Initialise, which the
 * constructor calls last, and it is closed on Cleanup or when the application exit message
 * arrives. Uploads are dropped while AccountProvider has no current account.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.Model;
using ZenteLio.Model.Video;
using ZenteLio.Services;

namespace ZenteLio.ViewModel
{
    public class VideoUploadsViewModel : ViewModelBase
    {
        #region Properties

        private IUploadManager uploadManager;

        public ObservableCollection<VideoUpload> Uploads { get; set; }

        /// <summary>
        /// Recomputed on every read, and no change notification is raised for it.
        /// </summary>
        public bool AreUploadsPending
        {
            get
            {
                return Uploads.Any(u => u.StatusGroup == VideoStatusGroup.Active);
            }
        }

        /// <summary>
        /// The view wraps whatever collection Uploads holds at the first read, so assigning a new
        /// Uploads later does not rebind it.
        /// </summary>
        private ListCollectionView items;
        public ListCollectionView Items
        {
            get
            {
                if (items == null)
                {
                    items = new ListCollectionView(this.Uploads);

                    // Sorts by group first, then by status, then by last-update ticks, so within a
                    // status the oldest update comes first.
                    this.items.SortDescriptions.Add(new SortDescription("StatusGroup", ListSortDirection.Ascending));
                    this.items.SortDescriptions.Add(new SortDescription("VideoUploadStatus", ListSortDirection.Ascending));
                    this.items.SortDescriptions.Add(new SortDescription("LastUpdatedTicks", ListSortDirection.Ascending));

                    // Grouping uses the same key as the first sort, so the group headers follow
                    // the sort order.
                    this.items.GroupDescriptions.Add(new PropertyGroupDescription("StatusGroup"));
                }

                return items;
            }
        }

        #endregion

        #region Commands

        public ICommand SelectedVideoChangedCommand
        {
            get;
            set;
        }

        public ICommand LaunchUploadSelectorCommand
        {
            get;
            set;
        }

        public ICommand RetryUploadCommand
        {
            get;
            set;
        }

        public ICommand AbortUploadCommand
        {
            get;
            set;
        }

        #endregion

        #region Ctor

        public VideoUploadsViewModel()
        {
            // A cancelled dialog sends a null collection, and AddToUploadQueue returns early on
            // it.
            Messenger.Default.Register<CloseUploadSelectorMessage>(this, (msg) => AddToUploadQueue(msg.VideoUploads));
            // Wrapped in a one-element array so a single upload follows the same path as a batch.
            Messenger.Default.Register<UploadVideoMessage>(this, (msg) => AddToUploadQueue(new []{msg.VideoUpload}));
            Messenger.Default.Register<ExitApplicationMessage>(this, (msg) => CleanupUploadManager());
            Messenger.Default.Register<RetryVideoUploadMessage>(this, (msg) => HandleRetryUploadCommand(msg.VideoUpload));
            Messenger.Default.Register<AbortVideoUploadMessage>(this, (msg) => HandleAbortUploadCommand(msg.VideoUpload));

            LaunchUploadSelectorCommand = new RelayCommand(() => Messenger.Default.Send<OpenUploadSelectorMessage>(new OpenUploadSelectorMessage()));
            SelectedVideoChangedCommand = new RelayCommand<IList>(HandleSelectedVideoChanged);
            RetryUploadCommand = new RelayCommand<VideoUpload>(HandleRetryUploadCommand);
            AbortUploadCommand = new RelayCommand<VideoUpload>(HandleAbortUploadCommand);
            // Creates the manager and the Uploads collection that the handlers above depend on.
            Initialise();
        }

        #endregion

        #region Command Handlers

        private void HandleAbortUploadCommand(VideoUpload videoUpload)
        {
            uploadManager.Abort(videoUpload);
        }
        
        private void HandleRetryUploadCommand(VideoUpload videoUpload)
        {
            uploadManager.Retry(videoUpload);
        }

        #endregion

        #region Methods

        private void Initialise()
        {
            uploadManager = new UploadManager();

            // The refresh and the status message go through CheckBeginInvokeOnUI, which runs the
            // action directly on the UI thread and otherwise queues it to the dispatcher, because
            // the collection view must be touched on the UI thread.
            uploadManager.UploadEvent += (upload) =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Refresh applies the sort and grouping again, since a status change on an
                    // item does not reorder this view by itself.
                    Items.Refresh();
                    Messenger.Default.Send<VideoUploadsStatusChangedMessage>(BuildVideoUploadStatusChanged());
                });    
            };
            
            // Assigned while the constructor is still running, so no upload can be queued before
            // the collection exists.
            this.Uploads = new ObservableCollection<VideoUpload>();
        }

        private VideoUploadsStatusChangedMessage BuildVideoUploadStatusChanged()
        {
             // Failed and Uploaded count whole status groups, while Uploading counts only items
             // with status InProgress. Other statuses in the Active group therefore appear in none
             // of the three totals.
             return new VideoUploadsStatusChangedMessage()
                   {
                       Failed = this.Uploads.Count(v => v.StatusGroup == VideoStatusGroup.Failed),
                       Uploaded = this.Uploads.Count(v => v.StatusGroup == VideoStatusGroup.Completed),
                       Uploading = this.Uploads.Count(v => v.VideoUploadStatus == VideoUploadStatus.InProgress)
                   };
        }

        /// <summary>
        /// Items in the selection that are not VideoUpload are skipped, and one selection message
        /// is sent for each upload.
        /// </summary>
        private static void HandleSelectedVideoChanged(IList videoUploads)
        {
            foreach (var u in videoUploads)
            {
                var upload = (u as VideoUpload);
                if (upload != null)
                    Messenger.Default.Send<VideoUploadSelectedMessage>(new VideoUploadSelectedMessage() { VideoUpload = upload });
            }
        }
        
        /// <summary>
        /// Each upload is added to Uploads before it is handed to the manager, so it is already in
        /// the view when the manager's first event triggers a refresh.
        /// </summary>
        private void AddToUploadQueue(IEnumerable<VideoUpload> videoUploads)
        {
            if (videoUploads == null) return;

            var account = AccountProvider.Current;
            // The account is used only as a gate. With no current account the uploads are dropped,
            // not kept for later.
            if (account == null) return;

            foreach (var upload in videoUploads)
            {
                this.Uploads.Add(upload);
                uploadManager.Upload(upload);
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            CleanupUploadManager();
        }

        /// <summary>
        /// Public and null-checked so that both Cleanup and the exit message can call it. If both
        /// happen, Close is called twice.
        /// </summary>
        public void CleanupUploadManager()
        {
            if (uploadManager != null)
                uploadManager.Close();
        }

        #endregion
    }
}
