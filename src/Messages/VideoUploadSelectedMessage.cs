/*
 * Message carrying the video upload record that was selected.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Model.Video;

    public class VideoUploadSelectedMessage : MessageBase
    {
        public VideoUpload VideoUpload { get; set; }
    }
}
