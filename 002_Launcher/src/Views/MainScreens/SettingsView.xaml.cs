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
        }
    }
}
