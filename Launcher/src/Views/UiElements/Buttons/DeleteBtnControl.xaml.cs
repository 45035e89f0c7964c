/*
 * Code-behind for a delete button control; it only loads its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for DeleteBtnControl.xaml
    /// </summary>
    public partial class DeleteBtnControl : UserControl
    {
        public DeleteBtnControl()
        {
            InitializeComponent();
        }
    }
}
