// Stand-in for the hosting service and its .NET client, which can't be had here. It does the
// service's work on a local folder: each user's videos are files under CALROTOR_STORE/<user name>,
// each with an XML record beside it. Only the members that ZenteLio calls are here.
namespace CalrotorAPI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Serialization;

    public interface ICalrotor
    {
        IEnumerable<Video> GetVideoList(VideoListRequest request);

        User GetUserDetails(string userName);

        VideoDetails GetVideoDetails(VideoDetailsRequest request);
    }

    public class Calrotor : ICalrotor
    {
        private const int ChunkSize = 64 * 1024;
        private const long DefaultMaxUploadBytes = 1024L * 1024 * 1024;

        private readonly string userName;

        /// <summary>
        /// The local store keeps no keys, so any key signs in.
        /// </summary>
        public Calrotor(string authKey, string userName)
        {
            this.userName = userName;
        }

        /// <summary>
        /// Raised with each chunk's byte count while a file is sent, then with -1 when the
        /// transfer has ended.
        /// </summary>
        public event Action<Guid, long> ProgressUpdated;

        private string UserFolder
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("CALROTOR_STORE") ?? Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CalrotorStore");
                return Path.Combine(root, userName);
            }
        }

        private static long MaxUploadBytes
        {
            get
            {
                var limit = Environment.GetEnvironmentVariable("CALROTOR_MAX_UPLOAD_BYTES");
                return limit == null ? DefaultMaxUploadBytes : long.Parse(limit);
            }
        }

        public IEnumerable<Video> GetVideoList(VideoListRequest request)
        {
            return LoadAll().OrderByDescending(v => v.Id)
                .Skip((request.page - 1) * request.count).Take(request.count).ToList();
        }

        /// <summary>
        /// The details of the user this client was made for, whose name the caller passes again.
        /// </summary>
        public User GetUserDetails(string userName)
        {
            return new User(LoadAll().Count, MaxUploadBytes);
        }

        public VideoDetails GetVideoDetails(VideoDetailsRequest request)
        {
            var video = LoadAll().FirstOrDefault(v => v.Id == request.VideoId);
            if (video == null)
            {
                throw new ArgumentException(string.Format("No video {0} for {1}", request.VideoId, userName));
            }

            return video;
        }

        public void UploadVideo(string title, string description, VideoProfile profile, int? width, int? bitrate,
                                string filePath, Guid uploadId, CancelToken cancelToken)
        {
            if (!AcceptedFileExtension.IsAcceptedFormat(filePath))
            {
                throw new ArgumentException(string.Format("Files of type '{0}' are not accepted", Path.GetExtension(filePath)));
            }

            var size = new FileInfo(filePath).Length;
            if (size > MaxUploadBytes)
            {
                throw new ArgumentException(string.Format("The file has {0} bytes, more than the limit of {1}", size, MaxUploadBytes));
            }

            Directory.CreateDirectory(UserFolder);
            var video = new VideoDetails
            {
                Id = LoadAll().Select(v => v.Id).DefaultIfEmpty().Max() + 1,
                Title = title,
                Description = description,
                Profile = profile,
                Width = width ?? 0,
                Bitrate = bitrate ?? 0,
                CreatedAt = DateTime.Now.ToString("o"),
                ProviderName = "Calrotor",
                VideoStatusDescription = "Ready"
            };
            var copyPath = Path.Combine(UserFolder, video.Id + Path.GetExtension(filePath));
            try
            {
                Copy(filePath, copyPath, uploadId, cancelToken);
            }
            catch (UploadCancelledException)
            {
                File.Delete(copyPath);
                throw;
            }

            ProgressUpdated?.Invoke(uploadId, -1);
            using (var record = File.Create(Path.Combine(UserFolder, video.Id + ".xml")))
            {
                new XmlSerializer(typeof(VideoDetails)).Serialize(record, video);
            }
        }

        private void Copy(string filePath, string copyPath, Guid uploadId, CancelToken cancelToken)
        {
            var buffer = new byte[ChunkSize];
            using (var source = File.OpenRead(filePath))
            using (var copy = File.Create(copyPath))
            {
                int read;
                while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (cancelToken.IsCancelled)
                    {
                        throw new UploadCancelledException();
                    }

                    copy.Write(buffer, 0, read);
                    ProgressUpdated?.Invoke(uploadId, read);
                }
            }
        }

        private List<VideoDetails> LoadAll()
        {
            var serializer = new XmlSerializer(typeof(VideoDetails));
            return !Directory.Exists(UserFolder) ? new List<VideoDetails>() :
                Directory.GetFiles(UserFolder, "*.xml").Select(path =>
                {
                    using (var record = File.OpenRead(path))
                    {
                        return (VideoDetails)serializer.Deserialize(record);
                    }
                }).ToList();
        }
    }

    public class VideoListRequest
    {
        public VideoListRequest(string userName)
        {
            UserName = userName;
            page = 1;
            count = 20;
        }

        public string UserName { get; private set; }

        public int page { get; set; }

        public int count { get; set; }
    }

    public class VideoDetailsRequest
    {
        public VideoDetailsRequest(int videoId)
        {
            VideoId = videoId;
        }

        public int VideoId { get; private set; }
    }

    public class Video
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public VideoProfile Profile { get; set; }
        public int Bitrate { get; set; }
        public string CreatedAt { get; set; }

        /// <summary>
        /// Only decoding the file could tell these; the local store leaves them zero.
        /// </summary>
        public double Duration { get; set; }
        public int PlayCount { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// The custom width asked for at upload, else zero.
        /// </summary>
        public int Width { get; set; }
    }

    public class VideoDetails : Video
    {
        public string ProviderName { get; set; }
        public string VideoStatusDescription { get; set; }

        /// <summary>
        /// No frame is grabbed from the file, so this stays null.
        /// </summary>
        public string FramegrabUrl { get; set; }
    }

    public class User
    {
        private readonly int videoCount;
        private readonly long maxFileSize;

        public User(int videoCount, long maxFileSize)
        {
            this.videoCount = videoCount;
            this.maxFileSize = maxFileSize;
        }

        public int GetVideoCount()
        {
            return videoCount;
        }

        public long GetMaxFileSize()
        {
            return maxFileSize;
        }
    }

    public enum VideoProfile
    {
        Medium,
        Custom
    }

    public class CancelToken
    {
        public bool IsCancelled { get; set; }
    }

    public class UploadCancelledException : Exception
    {
    }

    /// <summary>
    /// The video file types the service takes; the trusted ones are offered in the file picker.
    /// </summary>
    public class AcceptedFileExtension
    {
        private static readonly AcceptedFileExtension[] Formats =
        {
            new AcceptedFileExtension(".mp4", "MPEG-4", true),
            new AcceptedFileExtension(".mov", "QuickTime", true),
            new AcceptedFileExtension(".avi", "AVI", true),
            new AcceptedFileExtension(".wmv", "Windows Media", true),
            new AcceptedFileExtension(".mpg", "MPEG", true),
            new AcceptedFileExtension(".flv", "Flash Video", false),
            new AcceptedFileExtension(".mkv", "Matroska", false),
            new AcceptedFileExtension(".3gp", "3GPP", false)
        };

        private readonly string extension;
        private readonly string description;
        private readonly bool trusted;

        private AcceptedFileExtension(string extension, string description, bool trusted)
        {
            this.extension = extension;
            this.description = description;
            this.trusted = trusted;
        }

        public static IEnumerable<AcceptedFileExtension> GetAcceptedFormats()
        {
            return Formats;
        }

        public static IEnumerable<AcceptedFileExtension> GetTrustedFormats()
        {
            return Formats.Where(f => f.trusted);
        }

        public static bool IsAcceptedFormat(string path)
        {
            return Formats.Any(f => f.extension.Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase));
        }

        public string GetDescription()
        {
            return description;
        }

        public string GetExtension()
        {
            return extension;
        }
    }
}
