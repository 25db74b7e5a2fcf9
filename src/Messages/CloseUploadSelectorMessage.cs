/*
 * Message carrying the upload records chosen when the upload selector closes.
 */
namespace ZenteLio.Messages
{
    using System.Collections.Generic;
    using GalaSoft.MvvmLight.Messaging;
    using ZenteLio.Model.Video;

    public class CloseUploadSelectorMessage:MessageBase
    {
        public IEnumerable<VideoUpload> VideoUploads { get; set; }
    }
}
