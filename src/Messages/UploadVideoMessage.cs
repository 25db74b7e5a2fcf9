/*
 * Message carrying the video upload that is to be started.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Model.Video;

    public class UploadVideoMessage : MessageBase
    {
        public VideoUpload VideoUpload { get; set; }
    }
}
