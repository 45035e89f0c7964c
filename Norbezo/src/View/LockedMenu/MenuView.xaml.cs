/*
 * Code-behind for the locked menu's list view. Its ViewModel property just reads and writes
 * DataContext as a MenuViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Norbezo.ViewModels.LockedMenu;

namespace Norbezo.View.LockedMenu
{
    /// <summary>
    /// Interaction logic for MenuView.xaml
    /// </summary>
    public partial class MenuView : UserControl
    {
        public MenuViewModel ViewModel
        {
            get { return DataContext as MenuViewModel; }
            set { DataContext = value; }
        }

        public MenuView()
        {
            InitializeComponent();
        }
    }
}
