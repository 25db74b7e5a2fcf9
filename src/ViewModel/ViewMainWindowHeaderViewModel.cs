/*
 * Header view model with only an empty constructor over ViewModelBase.
 */
using GalaSoft.MvvmLight;

namespace ZenteLio.ViewModel
{
    public class ViewMainWindowHeaderViewModel : ViewModelBase
    {
        public ViewMainWindowHeaderViewModel()
        {
        }
    }
}
