/*
 * Holds the details of one chosen upload for a preview view. When a VideoUploadSelectedMessage
 * arrives through the default MvvmLight messenger, the handler copies the upload's path, size,
 * title, description, destination and encoding profile into bindable properties. Each setter
 * stores its value and raises PropertyChanged under its own name, so bound controls refresh field
 * by field. Until the first message arrives, every field stays null.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.Model.Video;

namespace ZenteLio.ViewModel
{
    public class ViewVideoPreviewViewModel : ViewModelBase
    {
        private Uri videoUri;
        private string selectedUploadSize;
        private string selectedDestination;
        private string selectedEncodingProfile;
        private string selectedTitle;
        private string selectedDescription;
        public Uri VideoUri
        {
            get { return videoUri; }
            set
            {
                videoUri = value;
                RaisePropertyChanged("VideoUri");
            }
        }

        public string SelectedUploadSize
        {
            get { return selectedUploadSize; }
            set
            {
                selectedUploadSize = value;
                RaisePropertyChanged("SelectedUploadSize");
            }
        }

        public string SelectedDestination
        {
            get { return selectedDestination; }
            set
            {
                selectedDestination = value;
                RaisePropertyChanged("SelectedDestination");
            }
        }

        public string SelectedEncodingProfile
        {
            get { return selectedEncodingProfile; }
            set
            {
                selectedEncodingProfile = value;
                RaisePropertyChanged("SelectedEncodingProfile");
            }
        }

        public string SelectedTitle
        {
            get { return selectedTitle; }
            set
            {
                selectedTitle = value;
                RaisePropertyChanged("SelectedTitle");
            }
        }

        public string SelectedDescription
        {
            get { return selectedDescription; }
            set
            {
                selectedDescription = value;
                RaisePropertyChanged("SelectedDescription");
            }
        }



        public ViewVideoPreviewViewModel()
        {
            // This instance is the recipient, and the lambda passes on only the message's
            // VideoUpload.
            Messenger.Default.Register<VideoUploadSelectedMessage>(this,
                                                                   videoSelectedMessage =>
                                                                   PopulateVideoPreview(videoSelectedMessage.VideoUpload));
        }

        private void PopulateVideoPreview(VideoUpload videoUpload)
        {
            // RelativeOrAbsolute lets both a rooted path and a relative one build a Uri, where
            // UriKind.Absolute would throw on a relative path.
            VideoUri = new Uri(videoUpload.FilePath, UriKind.RelativeOrAbsolute);
            SelectedUploadSize = videoUpload.Size;
            SelectedDescription = videoUpload.Description;
            SelectedTitle = videoUpload.Title;
            // Shows the account's username followed by " on vzaar", so the username "demo" gives
            // "demo on vzaar".
            SelectedDestination = string.Format("{0} on vzaar", videoUpload.DestinationAccount.Username);
            // The profile is shown in its ToString form, so a change there changes the displayed
            // text.
            SelectedEncodingProfile = videoUpload.Profile.ToString();

        }
    }
}
