/*
 * Width and height of a video, as mapped from API records.
 */
namespace ZenteLio.Model.Video
{
    public class VideoSize
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}
