using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Line/Grid switch. The active mode follows the DataContext's IsLine; the command is bound
    /// by the control's user.
    /// </summary>
    public partial class ModeSwitchBtnControl : UserControl
    {
        public ModeSwitchBtnControl()
        {
            InitializeComponent();
        }
    }
}
