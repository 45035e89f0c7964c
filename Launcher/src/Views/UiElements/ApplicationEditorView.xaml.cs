using System.Windows.Controls;
using Launcher.ViewModels;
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

        /// <summary>
        /// A chosen category is where the application goes on save. The box losing its selection
        /// (the view leaving on a tab switch empties it) leaves that category as it is.
        /// </summary>
        private void CategoryBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                ViewModel.SelectedCategory = (CategoryViewModel)e.AddedItems[0];
        }
    }
}
