/*
 * Turns an upload's status and byte counts into the text and status group shown for it, and
 * formats file sizes in megabytes.
 */
namespace ZenteLio.Helpers
{
    using System;
    using System.IO;
    using ZenteLio.Model.Video;

    public static class VideoDisplayStrings
    {
        public static string GetStatusDisplayString(VideoUploadStatus videoUploadStatus, long bytesUploaded, long totalBytes)
        {
            switch (videoUploadStatus)
            {
                case VideoUploadStatus.Waiting:
                    return "Idle";

                case VideoUploadStatus.Completed:
                    return "Completed";

                case VideoUploadStatus.InProgress:
                    // The percentage is floored, so 512 of 1,024 bytes gives 50 and 1,023 of 1,024
                    // gives 99; a total of zero makes the decimal division throw.
                    return string.Format("Uploading: {0}%", Math.Floor((Convert.ToDecimal(bytesUploaded) / Convert.ToDecimal(totalBytes)) * 100));

                case VideoUploadStatus.Error:
                    return "Failed";

                case VideoUploadStatus.Cancelled:
                    return "Cancelled";

                case VideoUploadStatus.Processing:
                    return "Processing";

                default:
                    // A status with no case here throws instead of getting text.
                    throw new ArgumentException("videoUploadStatus");
            }
        }

        public static VideoStatusGroup GetStatusGroup(VideoUploadStatus videoUploadStatus)
        {
            switch (videoUploadStatus)
            {
                case VideoUploadStatus.Completed:
                    return VideoStatusGroup.Completed;

                case VideoUploadStatus.Processing:
                case VideoUploadStatus.InProgress:
                case VideoUploadStatus.Waiting:        
                    return VideoStatusGroup.Active;

                // Error, Cancelled and any status not listed above all fall into the failed group.
                default:
                    return VideoStatusGroup.Failed;
            }
        }

        public static string GetFileSize(long bytes)
        {
            // Divides by 1,048,576 bytes per MB and keeps two decimals, so 1,572,864 bytes gives
            // 1.50MB.
            return string.Format("{0:0.00}MB", (bytes / (decimal)1048576.0));
        }

        public static string GetFileNameSizeMbString(string filePath)
        {
            // FileInfo.Length throws if the file does not exist, so the path must point to an
            // existing file.
            FileInfo fileInfo = new FileInfo(filePath);

            return string.Format("{0} - {1} ({2} bytes)", fileInfo.Name, GetFileSize(fileInfo.Length), fileInfo.Length);
        }
    }
}
