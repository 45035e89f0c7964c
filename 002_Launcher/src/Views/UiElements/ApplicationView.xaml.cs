using System.Windows.Controls;
using System.Windows.Input;
using Launcher.ViewModels;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Application tile. A move runs TouchMoveCommand and a release runs TouchUpCommand, which
    /// launches the application when no move came before it. Touch and mouse both reach them.
    /// </summary>
    public partial class ApplicationView : UserControl
    {
        public ApplicationViewModel ViewModel
        {
            get { return DataContext as ApplicationViewModel; }
        }

        public ApplicationView()
        {
            InitializeComponent();
        }

        private void LayoutRoot_OnTouchMove(object sender, TouchEventArgs e)
        {
            if (ViewModel != null)
                ViewModel.TouchMoveCommand.Execute(null);
        }

        /// <summary>
        /// The touch event is not marked handled: LauncherView's Categories_OnTouchUp must still
        /// receive it to snap the category list. A mouse event promoted from touch carries a
        /// StylusDevice and is skipped below, so the command does not run twice.
        /// </summary>
        private void LayoutRoot_OnTouchUp(object sender, TouchEventArgs e)
        {
            if (ViewModel != null)
                ViewModel.TouchUpCommand.Execute(null);
        }

        private void LayoutRoot_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice != null)
                return;
            if (e.LeftButton == MouseButtonState.Pressed && ViewModel != null)
                ViewModel.TouchMoveCommand.Execute(null);
        }

        private void LayoutRoot_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice != null)
                return;
            if (ViewModel != null)
                ViewModel.TouchUpCommand.Execute(null);
        }
    }
}
