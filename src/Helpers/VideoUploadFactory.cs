/*
 * Lazily builds one waiting upload record per file path, with a default profile, default custom
 * settings, the file's size and name, and the current account, and precomputes its status text and
 * group.
 */
namespace ZenteLio.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using CalrotorAPI;
    using ZenteLio.Model.Video;

    public static class VideoUploadFactory
    {
        /// <summary>
        /// Defaults for the custom bitrate and width of each new record.
        /// </summary>
        private const int DefaultCustomBitrate = 320;
        private const int DefaultCustomPixelsWide = 320;

        public static IEnumerable<VideoUpload> Create(IEnumerable<string> filesToUpload)
        {
            // Since the method is an iterator, this runs at first enumeration, so each record in
            // one pass gets that account; enumerating again reads it again and creates new IDs.
            var account = AccountProvider.Current;
            foreach (var filePath in filesToUpload)
            {
                FileInfo fileInfo = new FileInfo(filePath);

                VideoUpload videoUploadToCreate = new VideoUpload
                {
                    UploadId = Guid.NewGuid(),
                    Profile = VideoProfile.Medium,
                    Title = string.Empty,
                    Description = string.Empty,
                    VideoUploadStatus = VideoUploadStatus.Waiting,
                    FilePath = filePath,
                    SizeBytes = fileInfo.Length,
                    Size = VideoDisplayStrings.GetFileSize(fileInfo.Length),
                    Filename = fileInfo.Name,
                    CustomBitrate = DefaultCustomBitrate,
                    CustomPixelsWide = DefaultCustomPixelsWide,
                    DestinationAccount = account,
                    LastUpdatedTicks = DateTime.Now.Ticks
                };

                // Uses the shared helpers, so a new record reads Idle and falls into the active
                // group.
                videoUploadToCreate.StatusDisplayString = VideoDisplayStrings.GetStatusDisplayString(
                    videoUploadToCreate.VideoUploadStatus, videoUploadToCreate.BytesUploaded, videoUploadToCreate.SizeBytes);

                videoUploadToCreate.StatusGroup = VideoDisplayStrings.GetStatusGroup(videoUploadToCreate.VideoUploadStatus);

                yield return videoUploadToCreate;
            }
        }       
    }
}
