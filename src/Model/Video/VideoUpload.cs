/*
 * Holds the state of one video upload so that a view can bind to it. Most settable properties
 * raise PropertyChanged. Setting VideoUploadStatus or LastError also raises change events for the
 * computed CanRetry, CanAbort and HasError, so bound controls refresh with them. IDataErrorInfo
 * lookups go through GetValidationError, which checks only the custom width and bitrate, and only
 * when Profile is Custom. IsValid runs the same two checks together. CompareTo orders uploads by
 * LastUpdatedTicks, newest first.
 */
using System;
using System.Linq;
using System.ComponentModel;
using CalrotorAPI;

namespace ZenteLio.Model.Video
{
    public class VideoUpload: INotifyPropertyChanged, IDataErrorInfo
    {
        private Guid uploadId;

        public Guid UploadId
        {
            get { return uploadId; }
            set
            {
                 this.uploadId = value;
                 this.NotifyPropertyChange("UploadId");
            }
        }

        public Account DestinationAccount { get; set; }

        private VideoStatusGroup statusGroup;
        public VideoStatusGroup StatusGroup
        {
            get { return this.statusGroup; }
            set
            {
                this.statusGroup = value;
                this.NotifyPropertyChange("StatusGroup");
            }
        }

        private string title;
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                this.NotifyPropertyChange("Title");
            }
        }

        private string description;
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value;
                this.NotifyPropertyChange("Description");
            }
        }

        public string Filename { get; set; }
        

        CalrotorAPI.VideoProfile profile;
        public CalrotorAPI.VideoProfile Profile {
            get { return profile; }
            set
            {
                this.profile = value;
                this.NotifyPropertyChange("Profile");
            }
        }

        private string statusDisplayString;
        public string StatusDisplayString
        {
            get { return this.statusDisplayString; }
            set
            {
                this.statusDisplayString = value;
                this.NotifyPropertyChange("StatusDisplayString");
            }
        }

        private const string CustomPixelsWidePropertyName = "CustomPixelsWide";
        private int customPixelsWide;
        public int CustomPixelsWide
        {
            get { return customPixelsWide; }
            set
            {
                customPixelsWide = value;
                this.NotifyPropertyChange(CustomPixelsWidePropertyName);
            }
        }

        private const string CustomBitratePropertyName = "CustomBitrate";
        private int customBitrate;
        public int CustomBitrate
        {
            get { return customBitrate; }
            set
            {
                customBitrate = value;
                this.NotifyPropertyChange(CustomBitratePropertyName);
            }
        }

        /// <summary>
        /// True for any status other than Waiting, InProgress or Processing. It is the exact
        /// complement of CanAbort, so for any status exactly one of the two is true.
        /// </summary>
        public bool CanRetry
        {
            get
            {
                return VideoUploadStatus != VideoUploadStatus.Waiting && 
                    VideoUploadStatus != VideoUploadStatus.InProgress  && 
                    VideoUploadStatus != VideoUploadStatus.Processing;
            }
        }

        public bool CanAbort
        {
            get
            {
                return VideoUploadStatus == VideoUploadStatus.Waiting ||
                    VideoUploadStatus == VideoUploadStatus.InProgress ||
                    videoUploadStatus == VideoUploadStatus.Processing;
            }
        }

        /// <summary>
        /// Computed from LastError with no backing field. The LastError setter raises its change
        /// event, since nothing else would tell a binding that this value moved.
        /// </summary>
        public bool HasError
        {
            get { return !string.IsNullOrEmpty(this.LastError); }
        }

        private string lastError;
        public string LastError
        {
            get { return lastError; }
            set
            {
                this.lastError = value;
                this.NotifyPropertyChange("LastError");
                this.NotifyPropertyChange("HasError");
            }
        }

        private int retryCount;
        public int RetryCount {
            get { return this.retryCount; }
            set
            {
                this.retryCount = value;
                this.NotifyPropertyChange("RetryCount");
            }
        }

        VideoUploadStatus videoUploadStatus;
        public VideoUploadStatus VideoUploadStatus
        {
            get { return videoUploadStatus; }
            // Also raises CanRetry and CanAbort because both are derived from this status and have
            // no setters of their own. Without these events, bound controls would keep showing the
            // old retry and abort state.
            set
            {
                videoUploadStatus = value;
                this.NotifyPropertyChange("VideoUploadStatus");
                this.NotifyPropertyChange("CanRetry");
                this.NotifyPropertyChange("CanAbort");
            }
        }

        /// <summary>
        /// File size expressed in human readable load units e.g 120.6Kb.
        /// </summary>
        public string Size { get; set; }

        /// <summary>
        /// File size in bytes.
        /// </summary>
        public long SizeBytes { get; set; }

        public long BytesUploaded { get; set; }

        public string FilePath { get; set; }

        public long LastUpdatedTicks { get; set; }

        public bool IsRecent { get; set; }

        /// <summary>
        /// A newly created upload starts out flagged as recent.
        /// </summary>
        public VideoUpload()
        {
            IsRecent = true;
        }

        /// <summary>
        /// Compares the other upload's ticks against this one's, which reverses the usual order so
        /// larger tick values come first. For example, with this at 100 and other at 200, the call
        /// is 200.CompareTo(100), which gives 1, so this sorts after other. A null other yields 1,
        /// so null sorts before any upload.
        /// </summary>
        public int CompareTo(VideoUpload other)
        {
            if (other == null)
            {
                return 1;
            }

            return other.LastUpdatedTicks.CompareTo(this.LastUpdatedTicks);
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        /// <summary>
        /// Notifies the callers that a new property has been changed.
        /// </summary>
        /// <param name="name">Property name.</param>
        private void NotifyPropertyChange(string name)
        {
            // Copies the delegate to a local first, so a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }


        #region IDataErrorInfo Members


        /// <summary>
        /// A binding asks this indexer once per property. It returns an error message, or null when
        /// the property is valid or is not one of the checked properties.
        /// </summary>
        public string this[string propertyName]
        {
            get { return this.GetValidationError(propertyName); }
        }

        public string Error
        {
            // No object-level error is reported; errors come only per property through the
            // indexer.
            get { return null; }
        }

        public bool IsValid
        {
            get
            {
                string[] validatedProperties = new string[] { CustomPixelsWidePropertyName, CustomBitratePropertyName };
                // True only when both custom fields pass. All stops at the first property that
                // returns a message.
                return validatedProperties.All(property => GetValidationError(property) == null);
            }
        }

        string GetValidationError(string propertyName)
        {
            // Any name not in validatedProperties, such as Title, returns null before the switch
            // is reached.
            if (Array.IndexOf(this.validatedProperties, propertyName) < 0)
                return null;

            string error = null;

            switch (propertyName)
            {
                case VideoUpload.CustomPixelsWidePropertyName:
                    error = this.ValidateCustomWidth(this.CustomPixelsWide); break;
                case VideoUpload.CustomBitratePropertyName:
                    error = this.ValidateCustomBitrate(this.CustomBitrate); break;
                default:
                    break;
            }

            return error;
        }

        /// <summary>
        /// Both bounds are inclusive: 128 and 3072 pass, while 127 and 3073 fail.
        /// </summary>
        const int MinBitrate = 128;
        const int MaxBitrate = 3072;

        const int MinWidth = 1;
        const int MaxWidth = 9999;

        private string ValidateCustomWidth(int width)
        {
            // For any profile other than Custom, the custom values are not used and pass whatever
            // they hold, including zero.
            if (this.Profile != VideoProfile.Custom)
                return null;
            // For example, a width of 0 with a Custom profile returns "Width must be a number
            // between 1 and 9999", which the binding then shows as the error.
            if ((width < MinWidth) || (width > MaxWidth))
                return string.Format("Width must be a number between {0} and {1}",
                    MinWidth, MaxWidth);
            return null;
        }

        private string ValidateCustomBitrate(int bitrate)
        {
            if (this.Profile != VideoProfile.Custom)
                return null;
            if ((bitrate < MinBitrate) || (bitrate > MaxBitrate))
                return string.Format("Bitrate must be a number between {0} and {1}",
                   MinBitrate, MaxBitrate);
            return null;
        }

        /// <summary>
        /// GetValidationError consults this list. Its entries must match
        /// CustomPixelsWidePropertyName and CustomBitratePropertyName, or the switch cases for them
        /// are never reached.
        /// </summary>
        private readonly string[] validatedProperties = { "CustomPixelsWide", "CustomBitrate" };

        #endregion
    }
}
