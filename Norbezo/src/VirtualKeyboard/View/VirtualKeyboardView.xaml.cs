using System.Windows.Controls;

namespace Norbezo.VirtualKeyboard.View
{
    /// <summary>
    /// Interaction logic for VirtualKeyboardView.xaml. Expects a VirtualKeyBoardViewModel as
    /// DataContext.
    /// </summary>
    public partial class VirtualKeyboardView : UserControl
    {
        public VirtualKeyboardView()
        {
            InitializeComponent();
        }
    }
}
