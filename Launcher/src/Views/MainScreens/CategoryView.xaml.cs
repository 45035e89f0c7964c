using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Norbezo.Models;
using Launcher.ViewModels;
using ESelectionState = Launcher.Models.ESelectionState;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// One category of the launcher: its name and its applications, in a looping line (Line) or
    /// in rows (Grid). LauncherView hands horizontal gestures to it.
    /// </summary>
    public partial class CategoryView : UserControl
    {
        /// <summary>
        /// Written by LauncherView: true once the current gesture has moved past the tap tolerance.
        /// </summary>
        public bool _hasMoved;

        public CategoryViewModel ViewModel
        {
            get { return DataContext as CategoryViewModel; }
        }

        public CategoryView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = e.OldValue as CategoryViewModel;
            if (oldViewModel != null)
                oldViewModel.ApplicationNavigationRequested -= OnApplicationNavigationRequested;
            var newViewModel = e.NewValue as CategoryViewModel;
            if (newViewModel != null)
                newViewModel.ApplicationNavigationRequested += OnApplicationNavigationRequested;
        }

        /// <summary>
        /// Left and Right step to the previous or next application, wrapping around. It is
        /// selected in the LoopingListBox, which scrolls it to the centre.
        /// </summary>
        private void OnApplicationNavigationRequested(object sender, EDirection eDirection)
        {
            var viewModel = ViewModel;
            if (viewModel == null || viewModel.Applications == null || viewModel.Applications.Count == 0)
                return;

            int index = viewModel.Applications.IndexOf(viewModel.CurrentApplication);
            if (eDirection == EDirection.Left)
            {
                index = index - 1;
                if (index < 0)
                    index = viewModel.Applications.Count - 1;
            }
            else if (eDirection == EDirection.Right)
            {
                index = index + 1;
                if (index > viewModel.Applications.Count - 1)
                    index = 0;
            }
            else
                return;

            LoopPanel.SelectedItem = viewModel.Applications[index];
        }

        /// <summary>
        /// An application selected by the arrows, a swipe or a tap becomes the current one.
        /// </summary>
        private void LoopPanel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = ViewModel;
            var application = LoopPanel.SelectedItem as ApplicationViewModel;
            if (viewModel == null || application == null || application == viewModel.CurrentApplication)
                return;

            if (viewModel.CurrentApplication != null)
                viewModel.CurrentApplication.SelectionState = ESelectionState.Normal;
            viewModel.CurrentApplication = application;
            application.SelectionState = ESelectionState.Selected;
        }

        /// <summary>
        /// The LoopingListBox already handles the gestures of its own panel; the handlers below
        /// hand on only a gesture that starts elsewhere on the category, such as its name.
        /// </summary>
        private bool IsInLoopPanel(object source)
        {
            var visual = source as Visual;
            return visual != null && LoopPanel.IsAncestorOf(visual);
        }

        public void LoopPanel_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            if (!IsInLoopPanel(e.OriginalSource))
                LoopPanel.LoopPanel_OnManipulationStarting(sender, e);
        }

        public void LoopPanel_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            if (!IsInLoopPanel(e.OriginalSource))
                LoopPanel.LoopPanel_OnManipulationDelta(sender, e);
        }

        public void LoopPanel_OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            if (!IsInLoopPanel(e.OriginalSource))
                LoopPanel.LoopPanel_OnManipulationInertiaStarting(sender, e);
        }

        public void LoopPanel_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (!IsInLoopPanel(e.OriginalSource))
                LoopPanel.LoopPanel_OnManipulationCompleted(sender, e);
        }
    }
}
