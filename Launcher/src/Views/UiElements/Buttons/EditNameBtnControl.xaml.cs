using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for EditNameBtnControl.xaml
    /// </summary>
    public partial class EditNameBtnControl : UserControl
    {
        /// <summary>
        /// Only loads the XAML content; the code-behind adds no properties.
        /// </summary>
        public EditNameBtnControl()
        {
            InitializeComponent();
        }
    }
}
