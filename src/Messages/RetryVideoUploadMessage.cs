/*
 * Message carrying the video upload to attempt again.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Model.Video;

    public class RetryVideoUploadMessage : MessageBase
    {
        public VideoUpload VideoUpload { get; set; }
    }
}
