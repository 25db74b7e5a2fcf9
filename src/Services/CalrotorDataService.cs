/*
 * Wraps the Calrotor API for one account and runs each request on a new Task. Results go to the
 * caller's callback on that task's thread, not on the thread that made the call. Video lists are
 * turned into model objects by VideoFactory before they are handed back.
 */
using System;
using System.Threading.Tasks;
using CalrotorAPI;
using ZenteLio.Model;
using ZenteLio.Model.Video;
using Video = ZenteLio.Model.Video.Video;

namespace ZenteLio.Services
{
    public class CalrotorDataService : ICalrotorDataService
    {
        private readonly ICalrotor calrotor;
        private readonly Account account;

        /// <summary>
        /// Builds the Calrotor client from the account's AuthKey and Username through the private
        /// constructor, then keeps the account so later requests can use its Username.
        /// </summary>
        public CalrotorDataService(Account account)
            : this(new Calrotor(account.AuthKey, account.Username))
        {
            this.account = account;
        }

        private CalrotorDataService(ICalrotor calrotor)
        {
            this.calrotor = calrotor;
        }

        /// <summary>
        /// The page and items arguments become the page and count fields of the request, and the
        /// callback gets the list already converted by VideoFactory.
        /// </summary>
        public void GetVideos(int items, int page, Action<System.Collections.Generic.IEnumerable<Video>> callback)
        {
            var task = new Task(() =>
            {
                var videoListRequest = new VideoListRequest(account.Username) { page = page, count = items };
                callback(VideoFactory.Create(this.calrotor.GetVideoList(videoListRequest)));
            });
            task.Start();
        }

        public void GetUserDetails(Action<User> callback)
        {
            var task = new Task(() => callback(this.calrotor.GetUserDetails(account.Username)));
            task.Start();
        }

        public void GetVideoDetails(int videoId, Action<VideoDetails> callback)
        {
            var task = new Task(() =>
            {
                var videoDetailsRequest = new VideoDetailsRequest(videoId);
                callback(this.calrotor.GetVideoDetails(videoDetailsRequest));
            });
            task.Start();
        }
    }
}
