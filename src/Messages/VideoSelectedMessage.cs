/*
 * Message carrying the numeric ID of the selected video.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class VideoSelectedMessage : MessageBase
    {
        public int SelectedVideoId { get; set; }
    }
}
