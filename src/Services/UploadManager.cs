/*
 * Queues video uploads and sends them one at a time to the Calrotor API on a single background
 * worker thread. Upload adds an item and wakes the worker. The worker takes failed items still
 * under the retry limit first, then waiting ones, each oldest LastUpdatedTicks first, and reports
 * the outcome through the private UploadComplete event. UpdateUpload keeps status, byte counts and
 * display strings on each VideoUpload in step, and UploadEvent announces each change. Progress
 * reports from the API are applied on the UI thread, while videoDataLock guards adding and picking
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Threading;
using CalrotorAPI;
using ZenteLio.Helpers;
using ZenteLio.Model;
using ZenteLio.Model.Video;

namespace ZenteLio.Services
{
    public class UploadManager : IUploadManager
    {
        /// <summary>
        /// An Error item is picked again by GetWaitingVideo only while its RetryCount is below this
        /// value.
        /// </summary>
        private const int MaxRetries = 2;
        /// <summary>
        /// Declared but not used; retries are not delayed.
        /// </summary>
        private const int MillisecondsWaitBeforeRetry = 5000;
        public event Action<VideoUpload> UploadEvent;

        /// <summary>
        /// Items are added by Upload and never removed in this class, so completed and cancelled
        /// uploads stay in the list. Retry can only requeue an upload that is already here.
        /// </summary>
        private readonly List<UploadItem> videoUploads = new List<UploadItem>();
        private readonly object videoDataLock = new object();

        /// <summary>
        /// Starts unsignalled. A Set made while the worker is busy is kept until the worker's next
        /// WaitOne, which then returns at once so the list is checked again.
        /// </summary>
        private readonly AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Once set by Close, the worker loop exits after its current pass. Nothing in this class
        /// sets it back.
        /// </summary>
        private bool Cancel { get; set; }
        private Thread uploadThread;

        public UploadManager()
        {
            // The worker thread raises UploadComplete, so OnUploadComplete and the UploadEvent it
            // fires run on that thread.
            this.UploadComplete += OnUploadComplete;
        }

        public void Upload(VideoUpload videoUpload)
        {
            // The status is set to Waiting before the item is added, so the worker cannot see it
            // in an older state.
            UpdateVideoForNewUpload(videoUpload);
            AddVideo(videoUpload);
            TriggerUploadThread();
            InvokeUploadEvent(videoUpload);
        }

        public void Abort(VideoUpload videoUpload)
        {
            SetUpdated(videoUpload);
            // A Waiting upload is cancelled at once. Any other upload only gets its token set,
            // which the running API call receives.
            CancelUpload(videoUpload);
        }

        public void Retry(VideoUpload videoUpload)
        {
            SetUpdated(videoUpload);
            // Clears the error and resets RetryCount to 0, so the upload gets the full number of
            // automatic retries again.
            UpdateUpload(videoUpload, 0, null, VideoUploadStatus.Waiting, 0);
            TriggerUploadThread();
            InvokeUploadEvent(videoUpload);
        }

        public void Close()
        {
            // The flag is set before the abort, so the loop stops even if the abort does not take
            // effect. If no upload was ever started, uploadThread is null, and the catch swallows
            // the resulting exception.
            Cancel = true;
            try
            {
                this.uploadThread.Abort();
            }
            catch (Exception)
            {
            }
        }

        private static void SetUpdated(VideoUpload videoUpload)
        {
            // LastUpdatedTicks orders the worker's queue, with the oldest first, and
            // VideoUploadComparer, with the newest first.
            videoUpload.LastUpdatedTicks = DateTime.Now.Ticks;
            videoUpload.IsRecent = true;
        }

        private void OnUploadComplete(VideoUpload videoUpload, UploadResult result)
        {
            // Resets the token so that a later Retry of a cancelled upload does not start out
            // cancelled.
            SetCancelToken(videoUpload, false);
            if (result.Successful)
            {
                HandleSuccessfulUpload(videoUpload);
            }
            else if (result.Cancelled) 
            {
                HandleAbortedUpload(videoUpload);
            }
            else
            {
                HandleFailedUpload(videoUpload, result);
            }
            SetUpdated(videoUpload);
            
            InvokeUploadEvent(videoUpload);
        }

        private void InvokeUploadEvent(VideoUpload videoUpload)
        {
            if (UploadEvent != null)
                UploadEvent(videoUpload);
        }

        private static void UpdateUpload(VideoUpload videoUpload, long bytesUploaded,
                                         string errorMessage = null,
                                         VideoUploadStatus? videoUploadStatus = null,
                                         int? retryCount = null)
        {
            // Status and retry count change only when passed in, while bytes and error are always
            // overwritten. The display string and group are worked out from the resulting status.
            if (videoUploadStatus.HasValue)
                videoUpload.VideoUploadStatus = videoUploadStatus.Value;

            if (retryCount.HasValue)
                videoUpload.RetryCount = retryCount.Value;

            videoUpload.BytesUploaded = bytesUploaded;
            videoUpload.LastError = errorMessage;
            videoUpload.StatusDisplayString = VideoDisplayStrings.GetStatusDisplayString(videoUpload.VideoUploadStatus, bytesUploaded, videoUpload.SizeBytes);
            videoUpload.StatusGroup = VideoDisplayStrings.GetStatusGroup(videoUpload.VideoUploadStatus);
        }

        private static void HandleSuccessfulUpload(VideoUpload videoUpload)
        {
            UpdateUpload(videoUpload, videoUpload.SizeBytes, null, VideoUploadStatus.Completed);
        }

        private static void HandleAbortedUpload(VideoUpload videoUpload)
        {
            UpdateUpload(videoUpload, 0, null, VideoUploadStatus.Cancelled);
        }

        private static void HandleFailedUpload(VideoUpload videoUpload, UploadResult result)
        {
            // Each failure counts up; with MaxRetries 2 a fresh upload is tried at most twice
            // before it stays in Error.
            UpdateUpload(videoUpload, 0, result.Message, VideoUploadStatus.Error, videoUpload.RetryCount + 1);
        }

        private void TriggerUploadThread()
        {
            if (this.uploadThread == null)
            {
                // The thread is created lazily on the first upload and then kept for the life of
                // the manager. Later triggers only signal it.
                this.uploadThread = new Thread(this.UploadThreadStart);
                this.uploadThread.Start();
            }
            else
            {
                this.autoResetEvent.Set();
            }
        }

        private void UploadThreadStart(object arg)
        {
            while (!Cancel)
            {
                UploadItem videoUpload = GetWaitingVideo();
                if (videoUpload != null)
                {
                    var result = this.UploadVideo(videoUpload.VideoUpload, videoUpload.CancelToken);
                    if (UploadComplete != null)
                        UploadComplete(videoUpload.VideoUpload, result);
                }
                else
                {
                    // Blocks until Upload or Retry signals that there may be new work.
                    this.autoResetEvent.WaitOne();
                }
            }
        }

        private void AddVideo(VideoUpload video)
        {
            try
            {
                Monitor.Enter(this.videoDataLock);
                // Each upload gets its own CancelToken, which is passed to the API call for that
                // upload.
                this.videoUploads.Add(new UploadItem { VideoUpload = video, CancelToken = new CancelToken() });
            }
            finally
            {
                Monitor.Exit(this.videoDataLock);
            }
        }

        private UploadItem GetWaitingVideo()
        {
            try
            {
                Monitor.Enter(this.videoDataLock);
                // Retries come first. For example, an Error item with RetryCount 1 is picked
                // before any Waiting item, while one with RetryCount 2 is skipped and stays in
                // Error.
                var waitingVideoForRetry = this.videoUploads.Where(v => v.VideoUpload.VideoUploadStatus == VideoUploadStatus.Error && v.VideoUpload.RetryCount < MaxRetries).OrderBy(v => v.VideoUpload.LastUpdatedTicks).FirstOrDefault();
                if (waitingVideoForRetry != null)
                {
                    return waitingVideoForRetry;
                }

                //look for new uploads
                return this.videoUploads.Where(v => v.VideoUpload.VideoUploadStatus == VideoUploadStatus.Waiting).OrderBy(v => v.VideoUpload.LastUpdatedTicks).FirstOrDefault();
            }
            finally
            {
                Monitor.Exit(this.videoDataLock);

            }
        }

        private UploadResult UploadVideo(VideoUpload videoUpload, CancelToken cancelToken)
        {
            UploadResult result;
            try
            {
                // Passes the current LastError, because UpdateUpload would otherwise clear it.
                // That way a retry keeps showing the previous failure while it runs.
                UpdateUpload(videoUpload, 0, videoUpload.LastError, VideoUploadStatus.InProgress);
                InvokeUploadEvent(videoUpload);
                var calrotorApi = GetCalrotorService(videoUpload);
                // The custom width and bitrate are sent only for the Custom profile. Every other
                // profile sends null for both.
                calrotorApi.UploadVideo(videoUpload.Title, videoUpload.Description, videoUpload.Profile, videoUpload.Profile == VideoProfile.Custom ? (int?)videoUpload.CustomPixelsWide : null, videoUpload.Profile == VideoProfile.Custom ? (int?)videoUpload.CustomBitrate : null,
                                     videoUpload.FilePath, videoUpload.UploadId, cancelToken);
                result = new UploadResult { Successful = true };
            }
            catch (UploadCancelledException)
            {
                // A cancelled transfer is reported as Cancelled, not as a failure, so it does not
                // count toward retries.
                result = new UploadResult { Successful = false, Cancelled = true};
            }
            catch (Exception ex)
            {
                result = new UploadResult { Successful = false, Message = ex.Message, Exception = ex };
            }

            return result;

        }

        private Calrotor GetCalrotorService(VideoUpload videoUpload)
        {
            // A new client is built for every upload from the upload's own destination account,
            // which need not be the current account.
            var calrotorAccount = new Calrotor(videoUpload.DestinationAccount.AuthKey, videoUpload.DestinationAccount.Username);
            calrotorAccount.ProgressUpdated += CalrotorOnProgressUpdated;
            return calrotorAccount;
        }

        private void CalrotorOnProgressUpdated(Guid fileId, long bytesUploaded)
        {
            // The update is marshalled to the UI thread, so progress fields are changed there and
            // not on the API's callback thread.
            DispatcherHelper.CheckBeginInvokeOnUI(delegate
            {
                var videoUpload = this.videoUploads.Where(v => v.VideoUpload.UploadId == fileId).Select(v => v.VideoUpload).FirstOrDefault();
                // A report that arrives after the worker has ended the transfer leaves its status
                // as it is.
                if (videoUpload != null && videoUpload.VideoUploadStatus == VideoUploadStatus.InProgress)
                {
                    // A value of -1 marks the end of the transfer. The status moves to Processing
                    // and keeps the bytes counted so far.
                    if (bytesUploaded == -1)
                    {
                        UpdateUpload(videoUpload, videoUpload.BytesUploaded, null, VideoUploadStatus.Processing);
                    }
                    else
                    {
                        // Reports are added as increments. For example, reports of 1000 and then
                        // 500 give BytesUploaded 1500.
                        videoUpload.BytesUploaded = videoUpload.BytesUploaded + bytesUploaded;
                        UpdateUpload(videoUpload, videoUpload.BytesUploaded);
                    }
                }
            });
        }

        private void UpdateVideoForNewUpload(VideoUpload videoUpload)
        {
            UpdateUpload(videoUpload, 0, null, VideoUploadStatus.Waiting, 0);
        }

        private void CancelUpload(VideoUpload videoUpload)
        {
            if (videoUpload.VideoUploadStatus == VideoUploadStatus.Waiting)
            {
                CancelWaitingUpload(videoUpload);
            }
            else
            {
                SetCancelToken(videoUpload, true);
            }
        }

        private void SetCancelToken(VideoUpload videoUpload, bool value)
        {
            lock (this.videoDataLock)
            {
                var uploadItem = this.videoUploads.FirstOrDefault(v => v.VideoUpload == videoUpload);
                if (uploadItem != null)
                {
                    uploadItem.CancelToken.IsCancelled = value;
                }
            }
        }

        private void CancelWaitingUpload(VideoUpload videoUpload)
        {
            // Never handed to the worker, so the status, timestamp and event are all set here
            // instead of in OnUploadComplete.
            UpdateUpload(videoUpload, 0, null, VideoUploadStatus.Cancelled, 0);
            SetUpdated(videoUpload);
            InvokeUploadEvent(videoUpload);
        }

        #region Nested type: UploadItem

        private class UploadItem
        {
            public VideoUpload VideoUpload { get; set; }
            public CancelToken CancelToken { get; set; }
        }

        #endregion

        #region Nested type: UploadResult

        private class UploadResult
        {
            public bool Successful { get; set; }
            public bool Cancelled { get; set; }
            public String Message { get; set; }
            public Exception Exception { get; set; }
        }

        #endregion

        private event Action<VideoUpload, UploadResult> UploadComplete;
    }
}
