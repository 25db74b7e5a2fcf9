/*
 * Checks the data service, the account upload-limit lookup and the version check, using the local
 * store and a local file. Videos are put in place by uploading through the Calrotor client
 * directly, and callback answers are awaited through Answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalrotorAPI;
using Xunit;
using ZenteLio.Helpers;
using ZenteLio.Model;
using ZenteLio.Services;
using Video = ZenteLio.Model.Video.Video;

namespace ZenteLio.Tests
{
    public class ServiceTests
    {
        private readonly TestStore store = new TestStore();

        /// <summary>
        /// Uploads a 10-byte .mp4 for the user and returns the first listed id. The list puts the
        /// highest id first, so that is the video just added.
        /// </summary>
        public static int UploadToStore(TestStore store, string user, string title)
        {
            new Calrotor("key", user).UploadVideo(title, title + " text", VideoProfile.Medium, null, null,
                store.File(title + ".mp4", 10), Guid.NewGuid(), new CancelToken());
            return new Calrotor("key", user).GetVideoList(new VideoListRequest(user)).First().Id;
        }

        private static T Answer<T>(Action<Action<T>> request)
        {
            // Turns the callback into a value: the callback completes the task, and the test fails
            // if it isn't called within ten seconds.
            var answer = new TaskCompletionSource<T>();
            request(answer.SetResult);
            Assert.True(answer.Task.Wait(10000));
            return answer.Task.Result;
        }

        [Fact]
        public void DataServiceListsAPageOfTheNewestVideosAndTheUserCount()
        {
            foreach (var title in new[] { "first", "second", "third" })
            {
                UploadToStore(store, "lister", title);
            }

            // The three uploads got ids 1, 2 and 3. Pages of two, newest first, give third and
            // second, then first alone.
            var service = new CalrotorDataService(new Account { Username = "lister", AuthKey = "key" });

            var firstPage = Answer<IEnumerable<Video>>(done => service.GetVideos(2, 1, done)).ToList();
            Assert.Equal(new[] { "third", "second" }, firstPage.Select(v => v.Title));
            Assert.Equal(new[] { "3", "2" }, firstPage.Select(v => v.VideoId));
            Assert.Equal("third text", firstPage[0].Description);
            Assert.True(firstPage[0].Uploaded > DateTime.Now.AddMinutes(-1));
            Assert.Equal(new[] { "first" }, Answer<IEnumerable<Video>>(done => service.GetVideos(2, 2, done)).Select(v => v.Title));
            Assert.Equal(3, Answer<User>(service.GetUserDetails).GetVideoCount());
        }

        [Fact]
        public void SettingTheCurrentAccountFetchesItsUploadLimit()
        {
            // The limit the service reports comes from this variable; TestStore clears it again
            // for the next test.
            Environment.SetEnvironmentVariable("CALROTOR_MAX_UPLOAD_BYTES", "5000");
            var account = new Account { Username = "limited", AuthKey = "key" };

            AccountProvider.Current = account;

            // Setting Current starts the lookup, which fills in the limit later, so the test polls
            // for it.
            TestStore.WaitUntil(() => account.MaxUploadFileSizeBytes != null);
            Assert.Equal(5000, account.MaxUploadFileSizeBytes);
        }

        [Fact]
        public void OnlyAHigherPublishedVersionIsNewerAndAnUnreadableAddressIsNot()
        {
            var published = store.File("version.txt", 0);
            Constants.LatestVersionUrl = new Uri(published).AbsoluteUri;
            var current = VersionHelper.GetCurrentVersion();

            // One minor version above the running one, with text on a further line, counts as
            // newer. An equal version does not, nor does a file that cannot be read.
            File.WriteAllText(published, current.MajorVersion + "." + (current.MinorVersion + 1) + "\nthe newest");
            Assert.True(VersionHelper.IsNewerVersionPublished());
            File.WriteAllText(published, current.MajorVersion + "." + current.MinorVersion);
            Assert.False(VersionHelper.IsNewerVersionPublished());
            Constants.LatestVersionUrl = new Uri(Path.Combine(store.Folder, "missing.txt")).AbsoluteUri;
            Assert.False(VersionHelper.IsNewerVersionPublished());
        }
    }
}
