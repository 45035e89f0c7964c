/*
 * Code-behind for one locked-menu entry. Its ViewModel property is a typed view of DataContext, so
 * setting it rebinds the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Norbezo.ViewModels;
using Norbezo.ViewModels.LockedMenu;

namespace Norbezo.View.LockedMenu
{
    /// <summary>
    /// Interaction logic for MenuControl.xaml
    /// </summary>
    public partial class MenuControl : UserControl
    {
        public MenuControlViewModel ViewModel
        {
            // Returns null when DataContext holds anything other than a MenuControlViewModel.
            get { return DataContext as MenuControlViewModel; }
            set { DataContext = value; }
        }

        public MenuControl()
        {
            InitializeComponent();
        }
    }
}
