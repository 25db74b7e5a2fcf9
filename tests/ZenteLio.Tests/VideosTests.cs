/*
 * Tests two message-driven view models. The details view model loads a selected video through a
 * data service from the factory and follows the current account. The preview view model copies the
 * fields of a selected upload. Details loading finishes later, so the test polls IsLoading before
 * each set of assertions, while preview updates are checked right after sending.
 */
using System;
using System.Collections.Generic;
using CalrotorAPI;
using GalaSoft.MvvmLight.Messaging;
using Xunit;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.Model;
using ZenteLio.Model.Video;
using ZenteLio.Services;
using ZenteLio.ViewModel;

namespace ZenteLio.Tests
{
    public class VideosTests
    {
        private readonly TestStore store = new TestStore();

        [Fact]
        public void SelectedVideoFillsTheDetailsFromTheCurrentAccountAndFollowsAnAccountChange()
        {
            // Only the first id is kept. The test later expects this same id to return the second
            // user's video once that account is current.
            var id = ServiceTests.UploadToStore(store, "first", "holiday");
            ServiceTests.UploadToStore(store, "second", "meeting");
            AccountProvider.Current = new Account { Username = "first", AuthKey = "key" };
            var details = new ViewVideoDetailsViewModel(CalrotorDataServiceFactory.CreateNew());

            Messenger.Default.Send(new VideoSelectedMessage { SelectedVideoId = id });
            TestStore.WaitUntil(() => !details.IsLoading);
            Assert.Equal("holiday", details.Title);
            Assert.Equal("holiday text", details.Description);
            Assert.Equal("View on Calrotor", details.ViewOnProviderButtonText);
            Assert.Equal(id, details.VideoId);

            // The selector is built with an empty account list, and its change command is then
            // given an account not in that list.
            AccountProvider.All = new List<Account>();
            new ViewAccountSelectorViewModel().SelectedAccountChangedCommand.Execute(new Account { Username = "second", AuthKey = "key" });
            // Reselecting the same id must reload the details through the newly selected account.
            Messenger.Default.Send(new VideoSelectedMessage { SelectedVideoId = id });
            TestStore.WaitUntil(() => !details.IsLoading);
            Assert.Equal("meeting", details.Title);
        }

        [Fact]
        public void SelectedUploadFillsEveryPreviewField()
        {
            var preview = new ViewVideoPreviewViewModel();
            var upload = new VideoUpload
            {
                FilePath = store.File("clip.mp4", 10),
                Size = "0.00MB",
                Title = "Clip",
                Description = "A clip",
                Profile = VideoProfile.Custom,
                DestinationAccount = new Account { Username = "jo" }
            };

            // Not awaited: the assertions below run right after sending.
            Messenger.Default.Send(new VideoUploadSelectedMessage { VideoUpload = upload });

            Assert.Equal(new Uri(upload.FilePath), preview.VideoUri);
            Assert.Equal("0.00MB", preview.SelectedUploadSize);
            Assert.Equal("Clip", preview.SelectedTitle);
            Assert.Equal("A clip", preview.SelectedDescription);
            // Only the username and the following " on " are checked. The rest of the text is left
            // unchecked.
            Assert.StartsWith("jo on ", preview.SelectedDestination);
            // The profile is shown by its enum name.
            Assert.Equal("Custom", preview.SelectedEncodingProfile);
        }
    }
}
