/*
 * Derives from MvvmLight's ViewModelBase and adds no members of its own.
 */
using GalaSoft.MvvmLight;


namespace ZenteLio.ViewModel
{
    public class ViewModelWithValidation : ViewModelBase
    {
        public ViewModelWithValidation()
        {
        }
    }
}
