/*
 * Pager control that exposes CurrentPage, TotalPages and GoToPageCommand as dependency properties
 * for binding. Each of its four button handlers turns a click into a GoToPageCommand call with the
 * matching GoToPageOption. The control never changes the page itself: the bound command picks the
 * new page, and the shown numbers follow through the CurrentPage and TotalPages bindings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenteLio.Views.Controls
{
    public partial class DataPager:UserControl, INotifyPropertyChanged
    {
        private  static readonly DependencyProperty GoToPageCommandProperty =
            DependencyProperty.Register("GoToPageCommand", typeof(ICommand), typeof(DataPager));

        private static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register("CurrentPage", typeof(int), typeof(DataPager));

        private static readonly DependencyProperty TotalPagesProperty = DependencyProperty.Register("TotalPages", typeof(int), typeof(DataPager));

        public int CurrentPage
        {
          get { return (int)GetValue(CurrentPageProperty); }
          set { SetValue(CurrentPageProperty, value); }
        }

        public int TotalPages
        {
            get { return (int)GetValue(TotalPagesProperty); }
            set { SetValue(TotalPagesProperty, value); }
        }

        public ICommand GoToPageCommand
        {
            get { return (ICommand)GetValue(GoToPageCommandProperty); }
            set { SetValue(GoToPageCommandProperty, value); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DataPager()
        {
            InitializeComponent();
        }

        private void InvokeGoToPage(GoToPageOption option)
        {
            // Calls Execute directly without checking CanExecute, so a command must be bound
            // before any button is clicked, or GoToPageCommand is null.
            GoToPageCommand.Execute(option);
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            InvokeGoToPage(GoToPageOption.Next);
        }

        private void PreviousPage_Click(object sender, RoutedEventArgs e)
        {
           InvokeGoToPage(GoToPageOption.Previous);
        }

        private void FirstPage_Click(object sender, RoutedEventArgs e)
        {
            InvokeGoToPage(GoToPageOption.First);
        }

        private void LastPage_Click(object sender, RoutedEventArgs e)
        {
            InvokeGoToPage(GoToPageOption.Last);
        }

        /// <summary>
        /// Unknown is the default value 0, and none of the four click handlers sends it.
        /// </summary>
        public enum GoToPageOption
        {
            Unknown,
            Next,
            Previous,
            First,
            Last,
        }
    }
}
