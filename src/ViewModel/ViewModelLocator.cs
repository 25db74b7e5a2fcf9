/*
 * Wires every view model into SimpleIoc in a static constructor, which runs once before the class
 * is first used. The instance properties give XAML bindings a place to reach them, and each one
 * resolves its type through ServiceLocator.Current. SimpleIoc's GetInstance caches what it
 * creates, so each property returns one shared object per type. Most registrations build their
 * object lazily through a factory. The upload list view model is built up front so the notify
 * popup can be given its Uploads.
 */
using GalaSoft.MvvmLight;
using CommonServiceLocator;
using ZenteLio.Services;
using ZenteLio.ViewModel.Dialogs;
using GalaSoft.MvvmLight.Ioc;

namespace ZenteLio.ViewModel
{

    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            // Must run before any property getter, because each getter reads
            // ServiceLocator.Current, which this call points at SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // With no factory given, SimpleIoc builds MainViewModel itself through its
            // constructor.
            SimpleIoc.Default.Register<MainViewModel>();
            // CalrotorDataServiceFactory.CreateNew is called separately inside each data-backed
            // view model's factory, when that view model is first resolved.
            SimpleIoc.Default.Register<ViewVideosViewModel>(() =>
            {
                return new ViewVideosViewModel(CalrotorDataServiceFactory.CreateNew());
            });

            SimpleIoc.Default.Register<ViewVideoDetailsViewModel>(() =>
            {
                return new ViewVideoDetailsViewModel(CalrotorDataServiceFactory.CreateNew());
            });

            SimpleIoc.Default.Register<ViewMainWindowHeaderViewModel>(() =>
            {
                return new ViewMainWindowHeaderViewModel();
            });

            SimpleIoc.Default.Register<ViewAccountSelectorViewModel>(() =>
            {
                return new ViewAccountSelectorViewModel();
            });

            SimpleIoc.Default.Register<ViewUploadSelectionViewModel>(() =>
            {
                return new ViewUploadSelectionViewModel();
            });

            SimpleIoc.Default.Register<ViewVideoPreviewViewModel>(() =>
            {
                return new ViewVideoPreviewViewModel();
            });

            SimpleIoc.Default.Register<ViewLoginViewModel>(() =>
            {
                return new ViewLoginViewModel();
            });

            SimpleIoc.Default.Register<ViewMainWindowFooterViewModel>(() =>
            {
                return new ViewMainWindowFooterViewModel();
            });

   
            // Built eagerly rather than inside its factory, so the popup registration below and
            // this factory both use this same object.
            VideoUploadsViewModel videoUploadsViewModel = new VideoUploadsViewModel();
    
            SimpleIoc.Default.Register<VideoUploadsViewModel>(() =>
            {
                return videoUploadsViewModel;
            });

            // The popup receives videoUploadsViewModel.Uploads, read when the popup is first
            // resolved, which ties it to the upload list held by the shared instance.
            SimpleIoc.Default.Register<ViewNotifyPopupViewModel>(() =>
            {
                return new ViewNotifyPopupViewModel(videoUploadsViewModel.Uploads);
            });
        }

        /// <summary>
        /// Resolves through ServiceLocator.Current, so it relies on the static constructor having
        /// set the provider.
        /// </summary>
        public MainViewModel Main
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public ViewVideosViewModel ViewVideosViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewVideosViewModel>();
            }
        }

        public ViewVideoDetailsViewModel ViewVideoDetailsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewVideoDetailsViewModel>();
            }
        }

        public ViewMainWindowHeaderViewModel ViewMainWindowHeaderViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewMainWindowHeaderViewModel>();
            }
        }

        public VideoUploadsViewModel VideoUploadsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<VideoUploadsViewModel>();
            }
        }

        public ViewUploadSelectionViewModel ViewUploadSelectionViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewUploadSelectionViewModel>();
            }
        }

        public ViewVideoPreviewViewModel ViewVideoPreviewViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewVideoPreviewViewModel>();
            }
        }

        public ViewLoginViewModel ViewLoginViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewLoginViewModel>();
            }
        }

        public ViewAccountSelectorViewModel ViewAccountSelectorViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewAccountSelectorViewModel>();
            }
        }

        public ViewMainWindowFooterViewModel ViewMainWindowFooterViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewMainWindowFooterViewModel>();
            }
        }

        /// <summary>
        /// Returns the popup built from the shared upload view model's Uploads.
        /// </summary>
        public ViewNotifyPopupViewModel ViewNotifyPopupViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ViewNotifyPopupViewModel>();
            }
        }

        /// <summary>
        /// Has an empty body: calling it unregisters and releases nothing.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
