/*
 * Code-behind of the general settings screen. ViewModel is just DataContext, typed; assigning it
 * rebinds the view.
 */
using System.Windows.Controls;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Interaction logic for GeneralSettingView.xaml
    /// </summary>
    public partial class GeneralSettingView : UserControl
    {
        public GeneralSettingViewModel ViewModel
        {
            // Gives null for any other DataContext type.
            get { return DataContext as GeneralSettingViewModel; }
            set { DataContext = value; }
        }

        public GeneralSettingView()
        {
            InitializeComponent();
        }
    }
}
