/*
 * Lazily maps API video records into the app's video model, turning the ID into a string, parsing
 * the creation time, and wrapping width and height in a size.
 */
namespace ZenteLio.Model.Video
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CalrotorAPI;

    public class VideoFactory
    {
        public static IEnumerable<Video> Create(IEnumerable<CalrotorAPI.Video> videos)
        {
            return videos.Select(video => new Video
            {
                VideoId = video.Id.ToString(),
                Title = video.Title,
                Description = video.Description,
                Duration = video.Duration,
                Plays = video.PlayCount,
                Uploaded = DateTime.Parse(video.CreatedAt),      
                Dimensions = new VideoSize{ Height = video.Height, Width = video.Width }
            });
        }
    }
}
