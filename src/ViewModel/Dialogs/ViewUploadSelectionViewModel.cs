/*
 * Backs the dialog where the user reviews files before uploading them. InitCommand rebuilds
 * VideoUploads from file paths through VideoUploadFactory, and ApplyToAllCommand copies one
 * entry's encoding settings to every entry. The queue commands either hand one valid upload to the
 * uploads view with UploadVideoMessage or close the dialog with CloseUploadSelectorMessage. That
 * close message carries the whole collection when queuing and null when cancelled, which the
 * upload queue then ignores.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ZenteLio.Helpers;
using ZenteLio.Model.Video;
using ZenteLio.Messages;
using GalaSoft.MvvmLight.Messaging;

namespace ZenteLio.ViewModel.Dialogs
{
    public class ViewUploadSelectionViewModel : ViewModelBase
    {
        #region Properties

        public ObservableCollection<VideoUpload> VideoUploads { get; set; }

        #endregion

        #region Commands

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        public ICommand InitCommand
        {
            get;
            private set;
        }

        public ICommand AddAllToQueueCommand
        {
            get;
            private set;
        }

        public ICommand AddSingleToQueueCommand
        {
            get;
            private set;
        }

        public ICommand ApplyToAllCommand
        {
            get;
            private set;
        }
        
        #endregion

        #region Ctor

        public ViewUploadSelectionViewModel()
        {
            VideoUploads = new ObservableCollection<VideoUpload>();

            CancelCommand = new RelayCommand(() => CloseDialog(true));
            InitCommand = new RelayCommand<IEnumerable<string>>(HandleInit);
            // Queue-all is enabled only when every entry is valid. All returns true for an empty
            // collection, so the command is also enabled when the list is empty.
            AddAllToQueueCommand = new RelayCommand(() => CloseDialog(false), CanAddAllToQueue);
            AddSingleToQueueCommand = new RelayCommand<VideoUpload>(HandleAddSingleToQueueCommand, CanAddSingleToQueue);
            ApplyToAllCommand = new RelayCommand<VideoUpload>(HandleApplyToAllCommand);
        }

        #endregion

        #region Can-Execute


        /// <summary>
        /// Null arrives when no item is bound as the command parameter, and that disables the
        /// command.
        /// </summary>
        private bool CanAddSingleToQueue(VideoUpload videoUpload)
        {
            if (videoUpload == null) return false;
            return videoUpload.IsValid;
        }

        private bool CanAddAllToQueue()
        {
            return VideoUploads.All(v => v.IsValid);
        }

        #endregion

        #region Methods

        private void HandleAddSingleToQueueCommand(VideoUpload videoUpload)
        {
            // With one item left, it is queued by closing the dialog, which sends the remaining
            // collection, rather than being removed and sent on its own.
            if (VideoUploads.Count == 1)
            {
                this.CloseDialog(false);
                return;
            }
            // Removed before sending, so the item is not in the collection again if the dialog is
            // later closed with queue-all.
            this.VideoUploads.Remove(videoUpload);
            Messenger.Default.Send<UploadVideoMessage>(new UploadVideoMessage(){VideoUpload = videoUpload});
        }

        /// <summary>
        /// Copies only profile, bitrate and width, and other per-file fields are kept. The source
        /// item is also in the loop, so it is given its own values.
        /// </summary>
        private void HandleApplyToAllCommand(VideoUpload videoUpload)
        {
            foreach (var v in this.VideoUploads)
            {
                v.Profile = videoUpload.Profile;
                v.CustomBitrate = videoUpload.CustomBitrate;
                v.CustomPixelsWide = videoUpload.CustomPixelsWide;
            }
        }

        private void CloseDialog(bool cancelled)
        {
            // Passes the live collection itself, not a copy, when queuing.
            Messenger.Default.Send<CloseUploadSelectorMessage>(new CloseUploadSelectorMessage() { VideoUploads = cancelled ? null : this.VideoUploads });
        }

        private void HandleInit(IEnumerable<string> filesToUpload)
        {
            // Cleared first so that a new initialisation does not keep entries from the previous
            // file selection.
            this.VideoUploads.Clear();
            foreach (var u in VideoUploadFactory.Create(filesToUpload))
            {
                this.VideoUploads.Add(u);
            }
        }

        #endregion
    }
}
