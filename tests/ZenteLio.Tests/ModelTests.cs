/*
 * Checks the upload model on its own: what the factory fills in, the custom-profile checks, and
 * which statuses allow abort or retry. It also covers the status and size strings, and saving,
 * loading and deleting profiles. Files come from the test store, and nothing here is uploaded.
 */
using System;
using System.Linq;
using CalrotorAPI;
using Xunit;
using ZenteLio.Helpers;
using ZenteLio.Model;
using ZenteLio.Model.Video;
using ZenteLio.Services;

namespace ZenteLio.Tests
{
    public class ModelTests
    {
        private readonly TestStore store = new TestStore();

        [Fact]
        public void FactoryMakesAWaitingUploadForTheCurrentAccountFromEachFile()
        {
            var account = new Account { Username = "maker", AuthKey = "key" };
            AccountProvider.Current = account;

            // A zero-byte file still yields an upload, and the order of the files is kept.
            var uploads = VideoUploadFactory.Create(new[] { store.File("a.mp4", 5242880), store.File("b.avi", 0) }).ToList();

            Assert.Equal(new[] { "a.mp4", "b.avi" }, uploads.Select(u => u.Filename));
            Assert.Equal(5242880, uploads[0].SizeBytes);
            // 5242880 bytes is 5 × 1024 × 1024, shown as 5.00MB. The expected text is formatted
            // with the current culture, so the decimal mark matches.
            Assert.Equal((5.00m).ToString("0.00") + "MB", uploads[0].Size);
            Assert.All(uploads, u =>
            {
                Assert.Same(account, u.DestinationAccount);
                Assert.Equal(VideoProfile.Medium, u.Profile);
                Assert.Equal("Idle", u.StatusDisplayString);
                Assert.Equal(VideoStatusGroup.Active, u.StatusGroup);
            });
            Assert.NotEqual(uploads[0].UploadId, uploads[1].UploadId);
        }

        [Fact]
        public void CustomProfileBoundsWidthAndBitrateAndOtherProfilesTakeAnything()
        {
            // Under Medium the custom fields are not checked, so zeros are valid.
            var upload = new VideoUpload { Profile = VideoProfile.Medium, CustomPixelsWide = 0, CustomBitrate = 0 };
            Assert.True(upload.IsValid);

            upload.Profile = VideoProfile.Custom;
            Assert.Equal("Width must be a number between 1 and 9999", upload["CustomPixelsWide"]);
            Assert.Equal("Bitrate must be a number between 128 and 3072", upload["CustomBitrate"]);
            Assert.False(upload.IsValid);

            // Both bounds are inclusive: width 9999 and bitrate 128 pass, while 3073 is one past
            // the bitrate maximum of 3072.
            upload.CustomPixelsWide = 9999;
            upload.CustomBitrate = 128;
            Assert.Null(upload["CustomPixelsWide"]);
            Assert.True(upload.IsValid);
            upload.CustomBitrate = 3073;
            Assert.False(upload.IsValid);
        }

        [Fact]
        public void OnlyRunningOrWaitingUploadsCanBeAbortedAndOnlyTheOthersRetried()
        {
            foreach (VideoUploadStatus status in Enum.GetValues(typeof(VideoUploadStatus)))
            {
                var upload = new VideoUpload { VideoUploadStatus = status };
                // Waiting, InProgress and Processing count as running. Only these can be aborted
                // and only these fall in the Active group, while Completed, Error and Cancelled
                // can be retried.
                var running = status == VideoUploadStatus.Waiting || status == VideoUploadStatus.InProgress || status == VideoUploadStatus.Processing;
                Assert.Equal(running, upload.CanAbort);
                Assert.Equal(!running, upload.CanRetry);
                Assert.Equal(running, VideoDisplayStrings.GetStatusGroup(status) == VideoStatusGroup.Active);
            }
        }

        [Fact]
        public void DisplayStringsShowFlooredProgressAndTheFailedGroup()
        {
            // 999 of 1000 is 99.9%, floored to 99. Cancelled keeps its own text but is grouped
            // with the failures, and a value outside the enum throws ArgumentException.
            Assert.Equal("Uploading: 99%", VideoDisplayStrings.GetStatusDisplayString(VideoUploadStatus.InProgress, 999, 1000));
            Assert.Equal("Cancelled", VideoDisplayStrings.GetStatusDisplayString(VideoUploadStatus.Cancelled, 0, 0));
            Assert.Equal("Failed", VideoDisplayStrings.GetStatusDisplayString(VideoUploadStatus.Error, 0, 0));
            Assert.Equal(VideoStatusGroup.Failed, VideoDisplayStrings.GetStatusGroup(VideoUploadStatus.Cancelled));
            Assert.Equal(VideoStatusGroup.Completed, VideoDisplayStrings.GetStatusGroup(VideoUploadStatus.Completed));
            Assert.Throws<ArgumentException>(() => VideoDisplayStrings.GetStatusDisplayString((VideoUploadStatus)99, 0, 0));
            Assert.Equal("b.avi - " + (0m).ToString("0.00") + "MB (0 bytes)", VideoDisplayStrings.GetFileNameSizeMbString(store.File("b.avi", 0)));
        }

        [Fact]
        public void ProfilesAreSavedOncePerUserLoadedWithTheirSettingsAndDeleted()
        {
            var name = "profile-" + Guid.NewGuid();
            ProfileManager.Save(new Account { Username = name, AuthKey = "old", PrefWidth = 640 });
            // Saving the same user name again overwrites the first profile rather than adding one,
            // keeping the later key and preferences.
            ProfileManager.Save(new Account { Username = name, AuthKey = "new", PrefWidth = 320, PrefBitrate = 512 });

            var saved = ProfileManager.Load().Single(a => a.Username == name);
            Assert.Equal("new", saved.AuthKey);
            Assert.Equal(320, saved.PrefWidth);
            Assert.Equal(512, saved.PrefBitrate);

            ProfileManager.Delete(saved);
            // A second delete of a profile that is already gone must not throw.
            ProfileManager.Delete(saved);
            Assert.DoesNotContain(ProfileManager.Load(), a => a.Username == name);
        }
    }
}
