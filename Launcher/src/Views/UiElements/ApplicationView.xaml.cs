using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Launcher.ViewModels;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Application tile. A move runs TouchMoveCommand and a release runs TouchUpCommand, which
    /// launches the application when no move came before it. Touch and mouse both reach them.
    /// The tile enables manipulation, so a touch on it is captured by the tile itself and its
    /// touch events run here, while the manipulation events still bubble to the lists' handlers.
    /// </summary>
    public partial class ApplicationView : UserControl
    {
        /// <summary>
        /// Where the touch went down, in the window: the tile itself moves under a swipe.
        /// </summary>
        private Point _touchDownPosition;

        public ApplicationViewModel ViewModel
        {
            get { return DataContext as ApplicationViewModel; }
        }

        public ApplicationView()
        {
            InitializeComponent();
        }

        private void LayoutRoot_OnTouchDown(object sender, TouchEventArgs e)
        {
            _touchDownPosition = e.GetTouchPoint(Application.Current.MainWindow).Position;
        }

        /// <summary>
        /// Only a move beyond App.TapTolerance from the touch-down point counts, so a finger's
        /// jitter does not cancel the tap.
        /// </summary>
        private void LayoutRoot_OnTouchMove(object sender, TouchEventArgs e)
        {
            var moved = e.GetTouchPoint(Application.Current.MainWindow).Position - _touchDownPosition;
            if (ViewModel != null && moved.Length > App.TapTolerance)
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
