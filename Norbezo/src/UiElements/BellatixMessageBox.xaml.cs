using System.Windows;

namespace Norbezo.UiElements
{
    /// <summary>
    /// Interaction logic for BellatixMessageBox.xaml. Meant to be shown with ShowDialog; Result
    /// tells which button closed it.
    /// </summary>
    public partial class BellatixMessageBox : Window
    {
        /// <summary>
        /// Set by the Yes, No, Ok and Cancel commands of the view model (Close runs Cancel); stays
        /// None when the dialog is closed another way.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public BellatixMessageBox(string title, string message, string innerMessage, MessageBoxButton buttonOption)
        {
            Result = MessageBoxResult.None;
            InitializeComponent();
            DataContext = new BellatixMessageBoxViewModel(this, title, message, innerMessage, buttonOption);
        }
    }
}
