/*
 * Runs uploads for the account uploader through the upload manager into the test store. It checks
 * the statuses and shown strings each upload passes through. Queue records every status and
 * display change, and each test polls with WaitUntil until Ended holds, then inspects the files
 * that Stored finds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Threading;
using Xunit;
using ZenteLio.Helpers;
using ZenteLio.Model;
using ZenteLio.Model.Video;
using ZenteLio.Services;

namespace ZenteLio.Tests
{
    public class UploadManagerTests : IDisposable
    {
        private readonly TestStore store = new TestStore();
        private readonly UploadManager manager = new UploadManager();
        /// <summary>
        /// Shared by every upload a test queues, in the order the changes are raised.
        /// </summary>
        private readonly List<VideoUploadStatus> statuses = new List<VideoUploadStatus>();
        private readonly List<string> shown = new List<string>();

        public UploadManagerTests()
        {
            AccountProvider.Current = new Account { Username = "uploader", AuthKey = "key" };
            // Progress is marshalled through DispatcherHelper, which under Mono runs only on the
            // thread that initialised it: the worker, seen here when it starts a transfer.
            manager.UploadEvent += upload =>
            {
            if (upload.VideoUploadStatus == VideoUploadStatus.InProgress) DispatcherHelper.Initialize();
            };
        }

        public void Dispose()
        {
            // Each test makes its own manager; closing it and resetting the dispatcher lets the
            // next test initialise the dispatcher anew.
            manager.Close();
            DispatcherHelper.Reset();
        }

        /// <summary>
        /// whenSent runs on the worker as it starts the transfer: only the worker sets InProgress.
        /// </summary>
        private VideoUpload Queue(string name, int bytes, Action<VideoUpload> whenSent = null)
        {
            var upload = VideoUploadFactory.Create(new[] { store.File(name, bytes) }).Single();
            upload.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "VideoUploadStatus") statuses.Add(upload.VideoUploadStatus);
                if (e.PropertyName == "StatusDisplayString") shown.Add(upload.StatusDisplayString);
                // Only the move to InProgress, which the worker raises as it starts a transfer,
                // goes on to whenSent.
                if (e.PropertyName != "VideoUploadStatus" || upload.VideoUploadStatus != VideoUploadStatus.InProgress) return;
                // Progress is marshalled through DispatcherHelper, which under Mono runs only on the
                // thread that initialised it.
                DispatcherHelper.Initialize();
                whenSent?.Invoke(upload);
            };
            manager.Upload(upload);
            return upload;
        }

        private static bool Ended(VideoUpload upload)
        {
            // An Error counts as the end only once the upload can no longer be aborted and
            // RetryCount is 2. The refused-file test reaches that point after two attempts.
            return upload.VideoUploadStatus == VideoUploadStatus.Completed || upload.VideoUploadStatus == VideoUploadStatus.Cancelled
                || (upload.VideoUploadStatus == VideoUploadStatus.Error && !upload.CanAbort && upload.RetryCount == 2);
        }

        private string[] Stored()
        {
            // Uploads land in the folder kept for the user uploader inside the test store; before
            // any upload that folder may not exist.
            var folder = Path.Combine(store.Folder, "uploader");
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        [Fact]
        public void UploadReportsProgressPassesProcessingAndEndsCompletedInTheStore()
        {
            var clip = Queue("clip.mp4", 200000);
            // After the 0% start, chunks of 65536 bytes bring the total to 65536, 131072 and
            // 196608 of 200000. That is 32.768%, 65.536% and 98.304%, floored to 32, 65 and 98,
            // and the last 3392 bytes make 100%.
            TestStore.WaitUntil(() => Ended(clip));

            // Chunks of 65536 bytes add up to the whole file before the service processes it.
            Assert.Equal(new[] { "Idle", "Uploading: 0%", "Uploading: 32%", "Uploading: 65%", "Uploading: 98%", "Uploading: 100%", "Processing", "Completed" },
                shown.Distinct().ToArray());
            Assert.Equal(200000, new FileInfo(Stored().Single(f => f.EndsWith(".mp4"))).Length);
        }

        [Fact]
        public void RefusedFileEndsInErrorAfterTheAutomaticRetryAndRetryQueuesItAgain()
        {
            var upload = Queue("notes.txt", 10);
            TestStore.WaitUntil(() => Ended(upload));
            Assert.Equal(VideoStatusGroup.Failed, upload.StatusGroup);
            Assert.Equal("Files of type '.txt' are not accepted", upload.LastError);
            Assert.True(upload.CanRetry);
            // Two InProgress starts: the first attempt and the automatic retry.
            Assert.Equal(2, statuses.Count(s => s == VideoUploadStatus.InProgress));

            manager.Retry(upload);
            // Retry runs the upload's attempts again, so the count goes from two to four.
            TestStore.WaitUntil(() => Ended(upload) && statuses.Count(s => s == VideoUploadStatus.InProgress) == 4);
            Assert.Empty(Stored());
        }

        [Fact]
        public void AbortOfARunningUploadEndsCancelledAndLeavesNoCopy()
        {
            // manager.Abort runs as whenSent, so the upload is aborted just as its transfer
            // starts.
            var running = Queue("clip.mp4", 200000, manager.Abort);
            TestStore.WaitUntil(() => Ended(running));
            Assert.Equal(VideoUploadStatus.Cancelled, running.VideoUploadStatus);
            Assert.True(running.CanRetry);
            // Nothing of the aborted upload stays in the user folder, neither a partial copy nor a
            // record.
            Assert.Empty(Stored());
        }

        [Fact]
        public void AbortOfAWaitingUploadCancelsItBeforeItIsSent()
        {
            VideoUpload waiting = null;
            // While the worker is busy with the first upload, a second one stays Waiting.
            var first = Queue("first.mp4", 10, upload =>
            {
                // The worker is still sending the first upload, so this one is still Waiting when
                // it is aborted.
                waiting = Queue("second.mp4", 10);
                manager.Abort(waiting);
            });
            TestStore.WaitUntil(() => Ended(first));
            Assert.Equal(VideoUploadStatus.Completed, first.VideoUploadStatus);
            Assert.Equal(VideoUploadStatus.Cancelled, waiting.VideoUploadStatus);
            // Two files: the first upload's copied video and its XML record; the aborted one left
            // nothing.
            Assert.Equal(2, Stored().Length);
        }
    }
}
