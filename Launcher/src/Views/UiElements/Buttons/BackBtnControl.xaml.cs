using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for BackBtnControl.xaml
    /// </summary>
    public partial class BackBtnControl : UserControl
    {
        /// <summary>
        /// Only loads the XAML content; the code-behind adds no properties.
        /// </summary>
        public BackBtnControl()
        {
            InitializeComponent();
        }
    }
}
