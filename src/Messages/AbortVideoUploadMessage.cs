/*
 * Message carrying the video upload that should be aborted.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Model.Video;

    public class AbortVideoUploadMessage : MessageBase
    {
        public VideoUpload VideoUpload { get; set; }
    }
}
