/*
 * Tests the upload-selection dialog view model. The constructor makes one account current,
 * subscribes to the close and queue messages on the default messenger, and initialises the dialog
 * with two files. Each test then drives the dialog's commands and asserts on what arrived in the
 * two recording lists, as well as on the dialog's own upload list.
 */
using System.Collections.Generic;
using System.Linq;
using CalrotorAPI;
using GalaSoft.MvvmLight.Messaging;
using Xunit;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.Model;
using ZenteLio.Model.Video;
using ZenteLio.ViewModel.Dialogs;

namespace ZenteLio.Tests
{
    public class UploadSelectionTests
    {
        /// <summary>
        /// Supplies the file paths passed to InitCommand.
        /// </summary>
        private readonly TestStore store = new TestStore();
        private readonly Account account = new Account { Username = "picker", AuthKey = "key" };
        private readonly ViewUploadSelectionViewModel selection = new ViewUploadSelectionViewModel();
        /// <summary>
        /// Each close message is recorded in arrival order, so tests can check how many were sent
        /// and what the last one carried.
        /// </summary>
        private readonly List<CloseUploadSelectorMessage> closed = new List<CloseUploadSelectorMessage>();
        private readonly List<VideoUpload> queued = new List<VideoUpload>();

        public UploadSelectionTests()
        {
            // Set before InitCommand, because the first test expects every created upload to point
            // at this same instance.
            AccountProvider.Current = account;
            Messenger.Default.Register<CloseUploadSelectorMessage>(this, closed.Add);
            Messenger.Default.Register<UploadVideoMessage>(this, msg => queued.Add(msg.VideoUpload));
            selection.InitCommand.Execute(new[] { store.File("a.mp4", 10), store.File("b.mp4", 20) });
        }

        [Fact]
        public void InitListsAWaitingUploadForEachFile()
        {
            Assert.Equal(new[] { "a.mp4", "b.mp4" }, selection.VideoUploads.Select(u => u.Filename));
            Assert.All(selection.VideoUploads, u => Assert.Equal(VideoUploadStatus.Waiting, u.VideoUploadStatus));
            Assert.All(selection.VideoUploads, u => Assert.Same(account, u.DestinationAccount));
        }

        [Fact]
        public void AnInvalidCustomWidthDisablesAddAndAddAllAndApplyToAllCopiesTheEncoding()
        {
            // The encoding list is listed from a profile type, which may be given as nullable.
            var profiles = (EnumerationExtension.EnumerationMember[])new EnumerationExtension(typeof(VideoProfile?)).ProvideValue(null);
            // Custom must be among the listed profiles, since the test then selects it.
            Assert.Contains(profiles, p => VideoProfile.Custom.Equals(p.Value));

            var first = selection.VideoUploads[0];
            first.Profile = VideoProfile.Custom;
            // A width of zero counts as invalid. One bad upload blocks add-all but does not block
            // adding the other, valid upload on its own.
            first.CustomPixelsWide = 0;
            Assert.False(selection.AddSingleToQueueCommand.CanExecute(first));
            Assert.False(selection.AddAllToQueueCommand.CanExecute(null));
            Assert.True(selection.AddSingleToQueueCommand.CanExecute(selection.VideoUploads[1]));

            first.CustomPixelsWide = 640;
            first.CustomBitrate = 1024;
            // Applying from the first upload copies its profile, width and bitrate to every
            // upload, including the second.
            selection.ApplyToAllCommand.Execute(first);
            Assert.All(selection.VideoUploads, u =>
            {
                Assert.Equal(VideoProfile.Custom, u.Profile);
                Assert.Equal(640, u.CustomPixelsWide);
                Assert.Equal(1024, u.CustomBitrate);
            });
            // Once the width is fixed, add-all can run again.
            Assert.True(selection.AddAllToQueueCommand.CanExecute(null));
        }

        [Fact]
        public void AddQueuesOneUploadAndAddOnTheLastClosesWithTheList()
        {
            var first = selection.VideoUploads[0];
            selection.AddSingleToQueueCommand.Execute(first);
            // The queue message carries the very instance that was added, and that instance leaves
            // the dialog's list.
            Assert.Equal(new[] { first }, queued);
            Assert.DoesNotContain(first, selection.VideoUploads);
            Assert.Empty(closed);

            // Adding the last remaining upload sends no second queue message. The dialog closes
            // instead, and the close message carries a list holding only that upload.
            selection.AddSingleToQueueCommand.Execute(selection.VideoUploads[0]);
            Assert.Single(queued);
            Assert.Equal(new[] { "b.mp4" }, closed.Single().VideoUploads.Select(u => u.Filename));
        }

        [Fact]
        public void AddAllClosesWithEveryUploadAndCancelWithNone()
        {
            selection.AddAllToQueueCommand.Execute(null);
            // Add-all sends exactly one close message carrying both uploads.
            Assert.Equal(2, closed.Single().VideoUploads.Count());

            selection.CancelCommand.Execute(null);
            // Cancel also sends a close message, but its list is null rather than empty.
            Assert.Null(closed.Last().VideoUploads);
        }
    }
}
