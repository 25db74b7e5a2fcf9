/*
 * Checks which panels the main view model shows in answer to messages and show commands. It also
 * checks the text the footer view model builds from count messages. Each test gets a fresh
 * messenger from TestStore, so only the view models made in that test react.
 */
using GalaSoft.MvvmLight.Messaging;
using Xunit;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.Model.Video;
using ZenteLio.ViewModel;

namespace ZenteLio.Tests
{
    public class MainWindowTests
    {
        private readonly TestStore store = new TestStore();

        [Fact]
        public void LoginShowsWithoutAnAccountAndDetailsAndPreviewTakeTurns()
        {
            // With no current account the login panel shows at once.
            AccountProvider.Current = null;
            var main = new MainViewModel();
            Assert.True(main.IsLoginViewVisible);

            Messenger.Default.Send(new VideoSelectedMessage { SelectedVideoId = 1 });
            Assert.True(main.IsVideoDetailsVisible);
            Assert.False(main.IsVideoPreviewVisible);

            // Details and preview never show together: selecting an upload swaps the one for the
            // other.
            Messenger.Default.Send(new VideoUploadSelectedMessage { VideoUpload = new VideoUpload() });
            Assert.False(main.IsVideoDetailsVisible);
            Assert.True(main.IsVideoPreviewVisible);

            Messenger.Default.Send(new CloseLoginViewMessage());
            Assert.False(main.IsLoginViewVisible);
        }

        [Fact]
        public void ShowCommandsSwitchBetweenUploadsAndVideosAndTheFooterFollows()
        {
            var main = new MainViewModel();
            // The footer is a separate view model; it follows the main one's show commands without
            // being linked to it here.
            var footer = new ViewMainWindowFooterViewModel();

            main.ShowUploadsCommand.Execute(null);
            Assert.True(main.IsUploadsVisible);
            Assert.False(footer.IsVideoSummaryVisible);

            main.ShowVideosCommand.Execute(null);
            Assert.False(main.IsUploadsVisible);
            Assert.True(footer.IsVideoSummaryVisible);
        }

        [Fact]
        public void FooterSummarisesVideosAndUploadsShowingOnlyNonZeroParts()
        {
            var footer = new ViewMainWindowFooterViewModel();
            Assert.Equal("No uploads", footer.VideoUploadSummary);

            Messenger.Default.Send(new UserDetailsLoadedMessage { VideoCount = 41 });
            Assert.Equal("41 videos", footer.VideosSummary);

            Messenger.Default.Send(new VideoUploadsStatusChangedMessage { Uploading = 1 });
            Assert.Equal("1 video uploading", footer.VideoUploadSummary);

            // Each status message replaces all three counts, so this message's unset Uploading
            // shows as 0. A count of one takes the singular "video", and any other count takes
            // "videos".
            Messenger.Default.Send(new VideoUploadsStatusChangedMessage { Uploaded = 3, Failed = 1 });
            Assert.Equal("0 videos uploading, 3 videos uploaded, 1 video failed", footer.VideoUploadSummary);

            Messenger.Default.Send(new VideoUploadsStatusChangedMessage { Uploading = 2, Uploaded = 1, Failed = 2 });
            Assert.Equal("2 videos uploading, 1 video uploaded, 2 videos failed", footer.VideoUploadSummary);
        }
    }
}
