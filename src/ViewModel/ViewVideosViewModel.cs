/*
 * Pages through the current account's videos for a list view. The constructor starts on page 1,
 * listens for account changes, wires the two commands, and loads page 1 plus the user details when
 * an account is set. An account change swaps in a new data service and reloads. Videos arrive
 * through callbacks in pages of VideosPerPage, and requestedPage holds the newest request so that
 * late replies for older pages are ignored. The user-details reply sets TotalPages from the video
 * count, while the pager command moves CurrentPage and reloads that page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using CalrotorAPI;
using ZenteLio.Helpers;
using ZenteLio.Messages;
using ZenteLio.Model.Video;
using ZenteLio.Services;
using ZenteLio.Views.Controls;
using Video = ZenteLio.Model.Video.Video;

namespace ZenteLio.ViewModel
{
    public class ViewVideosViewModel : ViewModelBase
    {
        private ICalrotorDataService vzaarDataService;
        private const int VideosPerPage = 20;
        private int totalPages;
        private int currentPage;
        /// <summary>
        /// Page number of the latest LoadVideos call, which each reply compares against its own
        /// page number.
        /// </summary>
        private int requestedPage;
        private bool isLoading;
        private IEnumerable<Video> videos;

        public ViewVideosViewModel(ICalrotorDataService vzaarDataService)
        {
            this.vzaarDataService = vzaarDataService;
            CurrentPage = 1;
            Messenger.Default.Register<SelectedAccountChangedMessage>(this, HandleAccountChange);
            SelectedVideoChangedCommand = new RelayCommand<IEnumerable>((HandleSelectedVideoChanged));
            SelectedPageChangedCommand = new RelayCommand<DataPager.GoToPageOption>(NavigatePage);
            RefreshData();
        }

        private void RefreshData()
        {
            // With no current account nothing is requested, so Videos stays null and TotalPages
            // stays 0.
            if (AccountProvider.Current == null) return;
            LoadVideos(1);
            LoadUserDetails();
        }

        private void HandleAccountChange(SelectedAccountChangedMessage selectedAccountChangedMessage)
        {
            // A fresh service from the factory replaces the one given to the constructor before
            // reloading.
            vzaarDataService = CalrotorDataServiceFactory.CreateNew();
            RefreshData();
        }

        public ICommand SelectedVideoChangedCommand { get; set; }

        public ICommand SelectedPageChangedCommand { get; set; }

        public int TotalPages
        {
            get
            {
                return totalPages;
            }
            set
            {
                totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        public int CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        public bool IsLoading
        {
            get
            {
                return isLoading;
            }
            set
            {
                isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        public IEnumerable<Video> Videos
        {
            get
            {
                return videos;
            }
            private set
            {
                videos = value;
                RaisePropertyChanged("Videos");
            }
        }

        private void LoadVideos(int pageNumber)
        {
            // Only the reply for the latest requested page clears this flag, so IsLoading stays
            // true while newer requests are still pending.
            IsLoading = true;
            requestedPage = pageNumber;
            vzaarDataService.GetVideos(VideosPerPage, pageNumber, v =>
                {
                    // A reply for a page asked before the latest is dropped.
                    if (pageNumber != requestedPage) return;
                    Videos = v;
                    IsLoading = false;
                });
        }

        private void LoadUserDetails()
        {
            vzaarDataService.GetUserDetails(u =>
                {
                    Messenger.Default.Send(new UserDetailsLoadedMessage { VideoCount = u.GetVideoCount() });
                    // Resets to page 1 to match the LoadVideos(1) issued alongside this call in
                    // RefreshData.
                    CurrentPage = 1;
                    // Ceiling division with integer truncation: 45 videos gives (44/20)+1 = 3
                    // pages, 40 gives (39/20)+1 = 2, and 0 gives (-1/20)+1 = 1.
                    TotalPages = ((u.GetVideoCount() - 1) / VideosPerPage) + 1;
                });
        }

        private void NavigatePage(DataPager.GoToPageOption pageOption)
        {
            switch (pageOption)
            {
                case DataPager.GoToPageOption.Next:
                    if (CurrentPage < TotalPages) CurrentPage++;
                    break;
                case DataPager.GoToPageOption.Previous:
                    if (CurrentPage > 1) CurrentPage--;
                    break;
                // Last and First jump straight to TotalPages and 1 with no bounds check, while
                // Next and Previous stay within 1 to TotalPages.
                case DataPager.GoToPageOption.Last:
                    CurrentPage = TotalPages;
                    break;

                case DataPager.GoToPageOption.First:
                    CurrentPage = 1;
                    break;
            }
            // Runs for every option, so Next on the last page or Unknown fetches the current page
            // again.
            LoadVideos(CurrentPage);
        }

        private void HandleSelectedVideoChanged(IEnumerable selectedVideos)
        {
            // Each item is cast to Video, and one VideoSelectedMessage is sent per item, so a
            // multi-selection yields several messages in enumeration order.
            foreach (Video item in selectedVideos)
            {
                Messenger.Default.Send(new VideoSelectedMessage
                    {
                        SelectedVideoId = Convert.ToInt32(item.VideoId)
                    });
            }
        }
    }
}
