using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for CloseBtnControl.xaml
    /// </summary>
    public partial class CloseBtnControl : UserControl
    {
        /// <summary>
        /// Only loads the XAML content; the code-behind adds no properties.
        /// </summary>
        public CloseBtnControl()
        {
            InitializeComponent();
        }
    }
}
