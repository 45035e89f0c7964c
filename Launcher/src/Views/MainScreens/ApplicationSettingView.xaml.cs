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
        }

        /// <summary>
        /// A chosen category becomes current. The list losing its selection (the view leaving on a
        /// tab switch empties it) or showing the current one again leaves the current category,
        /// and the editor's category, as they are.
        /// </summary>
        private void CategoriesList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0 && e.AddedItems[0] != ViewModel.CurrentCategory)
                ViewModel.CurrentCategory = (CategoryViewModel)e.AddedItems[0];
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
