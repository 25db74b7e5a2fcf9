/*
 * Builds this view from its XAML; the code-behind holds nothing else.
 */
namespace ZenteLio.Views
{
    public partial class ViewVideoPreview
    {
        public ViewVideoPreview()
        {
            this.InitializeComponent();
        }
    }
}
