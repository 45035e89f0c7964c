/*
 * Code-behind for NavCategoryBtn that only loads the component defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Logique d'interaction pour NavCategoryBtn.xaml
    /// </summary>
    public partial class NavCategoryBtn : UserControl
    {
        public NavCategoryBtn()
        {
            InitializeComponent();
        }
    }
}
