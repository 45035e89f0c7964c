using System.Windows;
using System.Windows.Controls;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsViewModel ViewModel
        {
            get { return DataContext as SettingsViewModel; }
            set { DataContext = value; }
        }

        public SettingsView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        /// <summary>
        /// The shell creates this view each time the settings open, while a tab switch creates the
        /// screens anew; so the screens read their data here, once per opening, and a tab switch
        /// keeps what was chosen and not yet saved. The editor's category list is filled first, so
        /// the editor's category ComboBox already holds the items when GetData selects the first
        /// category.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null) return;
            var generalSettings = (GeneralSettingViewModel)ViewModel.Regions[0];
            ((InterfaceScreenViewModel)generalSettings.Regions[0]).GetData();
            var applicationSettings = (ApplicationSettingViewModel)ViewModel.Regions[1];
            applicationSettings.EditorViewModel.GetData();
            applicationSettings.GetData();
        }
    }
}
