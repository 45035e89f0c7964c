/*
 * Code-behind of the account screen. Its view model lives in DataContext, so setting ViewModel
 * rebinds the whole view.
 */
using System.Windows.Controls;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Interaction logic for AccountScreenView.xaml
    /// </summary>
    public partial class AccountScreenView : UserControl
    {
        public AccountScreenViewModel ViewModel
        {
            // Null when DataContext is unset or holds another type.
            get { return DataContext as AccountScreenViewModel; }
            set { DataContext = value; }
        }

        public AccountScreenView()
        {
            InitializeComponent();
        }
    }
}
