/*
 * Builds this view from its XAML; the code-behind holds nothing else.
 */
namespace ZenteLio.Views
{
    public partial class ViewVideoDetails
    {
        public ViewVideoDetails()
        {
            this.InitializeComponent();
        }
    }
}
