using System.Windows.Controls;
using Launcher.ViewModels.UiElements;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Interaction logic for ApplicationEditorView.xaml
    /// </summary>
    public partial class ApplicationEditorView : UserControl
    {
        public ApplicationEditorViewModel ViewModel
        {
            get { return DataContext as ApplicationEditorViewModel; }
            set { DataContext = value; }
        }

        public ApplicationEditorView()
        {
            InitializeComponent();
        }
    }
}
