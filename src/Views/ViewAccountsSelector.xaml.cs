namespace ZenteLio.Views
{
    public partial class ViewAccountsSelector
    {
        public ViewAccountsSelector()
        {
            // All of this view's content comes from its XAML; the code-behind adds no behavior.
            this.InitializeComponent();
        }
    }
}
