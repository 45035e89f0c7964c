using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Logique d'interaction pour NavAppBtn.xaml
    /// </summary>
    public partial class NavAppBtn : UserControl
    {
        /// <summary>
        /// Right-pointing chevron. All visuals and visual states are defined in XAML.
        /// </summary>
        public NavAppBtn()
        {
            InitializeComponent();
        }
    }
}
