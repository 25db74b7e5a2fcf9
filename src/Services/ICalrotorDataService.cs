using System;
using System.Collections.Generic;
using CalrotorAPI;
using Video = ZenteLio.Model.Video.Video;

namespace ZenteLio.Services
{
    /// <summary>
    /// Reads the current account's data from the service; each answer comes to its callback.
    /// </summary>
    public interface ICalrotorDataService
    {
        void GetVideos(int items, int page, Action<IEnumerable<Video>> callback);

        void GetUserDetails(Action<User> callback);

        void GetVideoDetails(int videoId, Action<VideoDetails> callback);
    }
}
