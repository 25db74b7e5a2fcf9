namespace ZenteLio.Model.Video
{
    using System;

    /// <summary>
    /// A video of the account, as the videos list shows it.
    /// </summary>
    public class Video
    {
        public string VideoId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public double Duration { get; set; }
        public int Plays { get; set; }
        public DateTime Uploaded { get; set; }
        public VideoSize Dimensions { get; set; }
    }
}
