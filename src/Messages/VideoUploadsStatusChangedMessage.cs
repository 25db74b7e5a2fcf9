/*
 * Message with counts of uploads that are uploading, failed and uploaded.
 */
namespace ZenteLio.Messages
{
    using GalaSoft.MvvmLight.Messaging;

    public class VideoUploadsStatusChangedMessage : MessageBase
    {
        public int Uploading { get; set; }
        public int Failed { get; set; }
        public int Uploaded { get; set; }
    }
}
