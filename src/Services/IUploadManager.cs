using System;
using ZenteLio.Model.Video;

namespace ZenteLio.Services
{
    /// <summary>
    /// Queues uploads and reports each change of an upload through UploadEvent.
    /// </summary>
    public interface IUploadManager
    {
        event Action<VideoUpload> UploadEvent;

        void Upload(VideoUpload videoUpload);

        void Abort(VideoUpload videoUpload);

        void Retry(VideoUpload videoUpload);

        void Close();
    }
}
