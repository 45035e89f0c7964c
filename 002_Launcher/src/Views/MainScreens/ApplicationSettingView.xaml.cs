using System.Windows;
using System.Windows.Controls;
using Launcher.ViewModels;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Interaction logic for ApplicationSettingView.xaml
    /// </summary>
    public partial class ApplicationSettingView : UserControl
    {
        public ApplicationSettingViewModel ViewModel
        {
            get { return DataContext as ApplicationSettingViewModel; }
            set { DataContext = value; }
        }

        public ApplicationSettingView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// The editor's category list is filled first, so the editor's category ComboBox already
        /// holds the items when GetData selects the first category.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null) return;
            ViewModel.EditorViewModel.GetData();
            ViewModel.GetData();
        }

        /// <summary>
        /// A chosen application opens in the editor. The list losing its selection (the edited
        /// application moved to another category) leaves the editor as it is.
        /// </summary>
        private void ApplicationsList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                ViewModel.EditorViewModel.CurrentApplication = (ApplicationViewModel)e.AddedItems[0];
        }
    }
}
