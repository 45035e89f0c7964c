/*
 * Drives the launcher screen: it scrolls a list of categories by moving one TranslateTransform,
 * vertically in Line mode (and any other state) and horizontally in Grid mode, and shows a clock
 * refreshed every second. Touch manipulation events move that transform live and preview the
 * neighbouring category once the drag passes a quarter of the item pitch. On touch-up,
 * ScrollToIndex snaps to a category, makes it the view model's CurrentCategory and eases the
 * offset there with AnimateTranslation. Sideways gestures in Line mode are handed to the current
 * CategoryView's LoopPanel handlers. Per-gesture state (_originTranslate, _currentIndex,
 * _horizontalMove, _currentCategoryView) is set in ManipulationStarting, so that event must come
 * before the delta, inertia, completed and touch-up handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Norbezo.Models;
using Norbezo.Utils;
using Launcher.Models;
using Launcher.ViewModels;
using Launcher.ViewModels.MainScreens;
using System.Threading.Tasks;
using ESelectionState = Launcher.Models.ESelectionState;

namespace Launcher.Views.MainScreens
{
    public partial class LauncherView : IDisposable
    {
        #region fields
        /// <summary>
        /// Offset of the current category from the list origin on the scroll axis; the target
        /// offset is ListMargin - index * _itemPitch, so index 0 sits at 360.
        /// </summary>
        private const double ListMargin = 360;
        /// <summary>
        /// Fixed Y offset of the list in Grid mode, where only X scrolls.
        /// </summary>
        private const double GridTopMargin = 180;
        /// <summary>
        /// Pitch used in Line and default mode after a visual state change; Line index 2 gives Y =
        /// 360 - 2 * 380 = -400.
        /// </summary>
        private const double LineItemHeight = 380;
        /// <summary>
        /// Pitch used in Grid mode after a visual state change; Grid index 2 gives X = 360 - 2 *
        /// 850 = -1340.
        /// </summary>
        private const double GridItemWidth = 850;

        /// <summary>
        /// The translation in slot 0 of Transform. Drags change it in place, while ScrollToIndex
        /// and OnVisualStateChanged replace it with a new instance and store that in the slot, so
        /// this field and Children[0] must stay the same object.
        /// </summary>
        TranslateTransform _translate;
        /// <summary>
        /// Scroll-axis offset recorded at ManipulationStarting; the delta and touch-up handlers
        /// measure the drag as the current offset minus this value.
        /// </summary>
        private double _originTranslate;
        /// <summary>
        /// True while an AnimateTranslation storyboard runs; during that time delta steps are
        /// swallowed and new manipulations are not set up.
        /// </summary>
        private bool _isAnimating;
        /// <summary>
        /// Distance between consecutive categories on the scroll axis. It stays zero until the load
        /// callback or a visual state change sets it, and while it is zero ScrollToIndex places
        /// every index at ListMargin.
        /// </summary>
        private double _itemPitch;
        /// <summary>
        /// Group installed as the list's RenderTransform; the property paths in AnimateTranslation
        /// address its Children[0].
        /// </summary>
        public TransformGroup Transform;
        /// <summary>
        /// Refreshes the clock text every second and is stopped in Dispose.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _dateTimer;
        /// <summary>
        /// Drag distance from _originTranslate past which the neighbouring category is highlighted.
        /// It is always _itemPitch / 4, and Categories_OnTouchUp snaps by it, so release snaps to the
        /// category the drag previewed.
        /// </summary>
        private double _threshold;
        /// <summary>
        /// Index of the category that was current when the gesture started or after the last
        /// ScrollToIndex; the drag preview picks neighbours relative to it, and
        /// OnCategoryNavigationRequested steps from it.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// CategoryView of the current category, found at ManipulationStarting. It can be null, so
        /// each use checks it first.
        /// </summary>
        private CategoryView _currentCategoryView;
        /// <summary>
        /// Set once a Line-mode gesture goes sideways; from then on, sideways steps, inertia and
        /// completion go to the LoopPanel. Reset at every ManipulationStarting.
        /// </summary>
        private bool _horizontalMove;
        #endregion
        #region properties
        /// <summary>
        /// Typed view of DataContext: returns null when DataContext is not a LauncherViewModel, and
        /// setting it replaces DataContext.
        /// </summary>
        public LauncherViewModel ViewModel
        {
            get { return DataContext as LauncherViewModel; }
            set
            {
                DataContext = value;
            }
        }

        #endregion
        #region constructor
        /// <summary>
        /// Places the list at its index-0 Line position (0, 360), starts the clock, then queues two
        /// dispatcher callbacks. Render priority runs before Loaded priority, so ViewModel.Load
        /// finishes before the handlers are attached and the initial category is scrolled to.
        /// </summary>
        public LauncherView()
        {
            InitializeComponent();
            Transform = new TransformGroup();
            _translate = new TranslateTransform(0, ListMargin);
            Transform.Children.Add(_translate);
            CategoriesList.RenderTransform = Transform;
            CategoriesList.RenderTransformOrigin = new Point(0.5, 0.5);

            // Filled once here so the clock shows a time before the first tick one second later.
            DateText.Text = DateTime.Now.ToString("HH:mm");

            _dateTimer = new System.Windows.Threading.DispatcherTimer();
            _dateTimer.Tick += DateTimerOnTick;
            _dateTimer.Interval = new TimeSpan(0, 0, 0, 1);
            _dateTimer.Start();

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => { ViewModel.Load(); }));

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                {
                    // Handlers are attached only here, after Load has run, so navigation and state
                    // events raised earlier are not handled by this view.
                    ViewModel.CategoryNavigationRequested += OnCategoryNavigationRequested;
                    ViewModel.VisualStateChanged += OnVisualStateChanged;
                    // Passes VisualState through its own setter after the handlers above are
                    // attached; if the setter raises VisualStateChanged, OnVisualStateChanged lays
                    // the list out for the current state.
                    ViewModel.VisualState = ViewModel.VisualState;
                    if (ViewModel.CurrentCategory != null)
                    {
                        ViewModel.CurrentCategory.SelectionState = Models.ESelectionState.Selected;

                        FrameworkElement container =
                            CategoriesList.ItemContainerGenerator.ContainerFromItem(ViewModel.CurrentCategory) as FrameworkElement;
                        // When the container is not generated yet, this returns before _itemPitch,
                        // the scroll and CheckArrowVisibility run, leaving the list at (0, 360)
                        // until a visual state change lays it out.
                        if (container == null)
                            return;

                        // The item pitch comes from the generated container's height (Line) or
                        // width (Grid), and the threshold is a quarter of it.
                        _itemPitch = ViewModel.VisualState == EVisualState.Grid ? container.ActualWidth : container.ActualHeight;
                        _threshold = _itemPitch/4.0;
                        // Positions the list on the loaded category; in Line mode with a container
                        // height of 380 and index 1, this gives Y = 360 - 380 = -20.
                        ScrollToIndex(ViewModel.Categories.IndexOf(ViewModel.CurrentCategory));
                    }
                    CheckArrowVisibility();
                }));
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Steps one category up or down from _currentIndex and wraps at the ends: with 4
        /// categories, Up from index 0 goes to 3 and Down from 3 goes to 0.
        /// </summary>
        private void OnCategoryNavigationRequested(object sender, EDirection eDirection)
        {
            int currentIndex = 0;

            if (eDirection== EDirection.Up)
            {
                currentIndex = _currentIndex - 1;
                if (currentIndex < 0)
                    currentIndex = ViewModel.Categories.Count - 1;
            }
            else
            {
                currentIndex = _currentIndex + 1;
                if (currentIndex > ViewModel.Categories.Count - 1)
                    currentIndex = 0;
            }

            ScrollToIndex(currentIndex);
        }

        /// <summary>
        /// The clock shows only hours and minutes, so polling once a second updates the text at
        /// most a second after the minute turns.
        /// </summary>
        private void DateTimerOnTick(object sender, EventArgs eventArgs)
        {
            DateText.Text = DateTime.Now.ToString("HH:mm");
        }

        /// <summary>
        /// Disposes on unload; afterwards the fields Dispose clears are null, so this instance is
        /// not used again.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Dispose();
        }
        #endregion
        #region methods

        /// <summary>
        /// Lays the list out for a new VisualState: picks the fixed pitch for the mode, builds the
        /// offset for the current category and animates from the old offset to it. Switching to
        /// Grid with the current category at index 1 moves the list to (360 - 850, 180) = (-490,
        /// 180).
        /// </summary>
        private void OnVisualStateChanged(object sender, EventArgs e)
        {
            // Copy of the old offset, taken before _translate is replaced, used as the start of
            // the animation.
            var from = _translate.Clone();

            CategoriesList.RenderTransformOrigin = new Point(0.5, 0.5);
            if (ViewModel.Categories != null)
            {
                switch (ViewModel.VisualState)
                {
                    case EVisualState.Line:
                        _itemPitch = LineItemHeight;
                        // If CurrentCategory is null or not in Categories, IndexOf returns -1 and
                        // the Line offset becomes 360 + 380 = 740.
                        _translate = new TranslateTransform(0, ListMargin -
                            ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) * _itemPitch);
                        _threshold = _itemPitch / 4.0;
                        break;
                    case EVisualState.Grid:
                        _itemPitch = GridItemWidth;
                        _translate = new TranslateTransform(ListMargin -
                            ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) * _itemPitch, GridTopMargin);
                        _threshold = _itemPitch / 4.0;
                        break;
                    default:
                        _itemPitch = LineItemHeight;
                        _translate =
                            new TranslateTransform(0,
                                                    ListMargin - ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) * _itemPitch);
                        _threshold = _itemPitch / 4.0;
                        break;
                }
            }
            (CategoriesList.RenderTransform as TransformGroup).Children[0] = _translate;
            AnimateTranslation(from, _translate, 0.5, new QuarticEase { EasingMode = EasingMode.EaseOut }, CategoriesList);

            // The category drops to Normal now and returns to Selected in a later Render-priority
            // pass, so its selection state changes twice across the relayout instead of staying
            // Selected throughout.
            if (ViewModel.CurrentCategory != null)
                ViewModel.CurrentCategory.SelectionState = Models.ESelectionState.Normal;

            // The null checks are repeated here because Dispose, which sets ViewModel to null, may
            // run before this queued callback does.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    if (ViewModel != null && ViewModel.CurrentCategory != null)
                        ViewModel.CurrentCategory.SelectionState = Models.ESelectionState.Selected;
                    CheckArrowVisibility();
                }));
        }

        /// <summary>
        /// Applies only to sideways Line-mode gestures; vertical category drags get no inertia
        /// settings here and are not marked handled.
        /// </summary>
        private void Categories_OnManipulationInertia(object sender, ManipulationInertiaStartingEventArgs e)
        {
            if (_horizontalMove)
            {
                // 100 * 96 / 1,000,000 / 2 = 0.0048 device-independent pixels per ms², which is
                // half of 100 inches per s² in WPF's units; the rotation value works out to
                // 0.00072.
                e.TranslationBehavior.DesiredDeceleration = (100.0 * 96.0 / (1000.0 * 1000.0)) / 2.0;
                e.RotationBehavior.DesiredDeceleration = (15 * 96.0 / (1000.0 * 1000.0)) / 2.0;

                // Forwarded after the decelerations are set, so the LoopPanel handler receives
                // them in e.
                if (_currentCategoryView != null)
                    _currentCategoryView.LoopPanel_OnManipulationInertiaStarting(_currentCategoryView.LoopPanel, e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Completion goes to the LoopPanel only for sideways gestures; a vertical category drag is
        /// settled by Categories_OnTouchUp instead.
        /// </summary>
        private void CategoriesList_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (_horizontalMove)
            {
                if (_currentCategoryView != null)
                    _currentCategoryView.LoopPanel_OnManipulationCompleted(_currentCategoryView.LoopPanel, e);
                e.Handled = true;
            }
        }
        #region manipulation

        /// <summary>
        /// Routes each manipulation step. Sideways steps of a sideways gesture go to the LoopPanel;
        /// otherwise, unless an animation runs, the step moves the list along the mode's scroll
        /// axis and previews the category a release would snap to.
        /// </summary>
        private void Categories_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // Steps longer than about 122.5 pixels (√15000) are discarded entirely, before any
            // flag or offset changes.
            if (e.DeltaManipulation.Translation.LengthSquared > 15000)
                return;

            // _hasMoved becomes true only when the cumulative translation exceeds App.TapTolerance
            // on both X and Y, so a purely vertical drag of any length leaves it false.
            if (
                !(Math.Abs(e.CumulativeManipulation.Translation.X) <= App.TapTolerance ||
                  Math.Abs(e.CumulativeManipulation.Translation.Y) <= App.TapTolerance))
            {
                if (_currentCategoryView != null)
                    _currentCategoryView._hasMoved = true;
            }
            else
            {
                if (_currentCategoryView != null)
                    _currentCategoryView._hasMoved = false;
            }

            // Once a gesture is sideways, only steps where X dominates go to the LoopPanel; a step
            // where Y dominates falls through to the category scrolling below.
            if (_horizontalMove)
            {
                if (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))
                {
                    if (_currentCategoryView != null)
                        _currentCategoryView.LoopPanel_OnManipulationDelta(_currentCategoryView.LoopPanel, e);
                    e.Handled = true;
                    return;
                }
            }
            // While a snap animation runs, the step is swallowed, so it neither moves the list nor
            // changes the selection.
            if (_isAnimating)
            {
                e.Handled = true;
                return;
            }
            switch (ViewModel.VisualState)
            {
                case EVisualState.Line:
                    // Vertical-dominant steps scroll the categories; the other steps switch the
                    // gesture into sideways LoopPanel mode below.
                    if (Math.Abs(e.DeltaManipulation.Translation.X) < Math.Abs(e.DeltaManipulation.Translation.Y))
                    {
                        var currentCategory = ViewModel.CurrentCategory;
                        if (currentCategory != null)
                        {
                            // In Line and Grid mode, applications are marked as manipulated only
                            // once a delta exceeds the tap tolerance. The default branch marks them
                            // on every delta.
                            if (Math.Abs(e.DeltaManipulation.Translation.X) > App.TapTolerance ||
            Math.Abs(e.DeltaManipulation.Translation.Y) > App.TapTolerance)
                            {
                            // Parallel.For only queues one dispatcher operation per application,
                            // so the flags change on the UI thread after this handler returns.
                            Parallel.For(0, currentCategory.Applications.Count, index =>
                                Dispatcher.InvokeAsync(() =>
                                {
                                    currentCategory.Applications[index].IsManipulated = true;
                                }));
                                }

                            // Changing the live transform moves the list immediately, without
                            // animation.
                            _translate.Y += e.DeltaManipulation.Translation.Y;

                            // With a pitch of 380 the threshold is 95: dragging 100 pixels down
                            // from the origin selects the previous category, dragging 100 up
                            // selects the next, and the ends of the list block the preview.
                            // CurrentCategory itself does not change until touch-up.
                            if (_translate.Y - _originTranslate >
                                _threshold && _currentIndex > 0)
                            {
                                currentCategory.SelectionState = ESelectionState.Normal;
                                ViewModel.Categories[_currentIndex - 1].SelectionState =
                                    ESelectionState.Selected;
                            }
                            else if (_translate.Y - _originTranslate <
                                     -_threshold && _currentIndex < ViewModel.Categories.Count - 1)
                            {
                                currentCategory.SelectionState = ESelectionState.Normal;
                                ViewModel.Categories[_currentIndex + 1].SelectionState =
                                    ESelectionState.Selected;
                            }
                            else
                            {
                                // The resets are queued and run after this handler, and they skip
                                // the current category. They therefore clear a neighbour that an
                                // earlier step previewed, while the current category is reselected
                                // right away below.
                                Parallel.For(0, ViewModel.Categories.Count, index =>
                                    Dispatcher.InvokeAsync(() =>
                                    {
                                        CategoryViewModel category = ViewModel.Categories[index];
                                        if (category.SelectionState == ESelectionState.Selected && category != currentCategory)
                                            category.SelectionState = ESelectionState.Normal;
                                    }));
                                    currentCategory.SelectionState = ESelectionState.Selected;
                                }
                        }
                        e.Handled = true;
                    }
                    else
                    {
                        if (_currentCategoryView != null && _currentCategoryView.LoopPanel != null)
                        {
                            // Set only when a LoopPanel exists; without one, sideways steps are
                            // left unhandled.
                            _horizontalMove = true;
                            _currentCategoryView.LoopPanel_OnManipulationDelta(_currentCategoryView.LoopPanel, e);
                            e.Handled = true;
                        }
                    }
                    break;
                case EVisualState.Grid:
                    // Grid scrolls on X: horizontal-dominant steps move the list, and
                    // vertical-dominant steps are ignored here and not marked handled.
                    if (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))
                    {
                        var currentCategory = ViewModel.CurrentCategory;
                        if (currentCategory != null)
                        {
                            if (Math.Abs(e.DeltaManipulation.Translation.X) > App.TapTolerance ||
            Math.Abs(e.DeltaManipulation.Translation.Y) > App.TapTolerance)
                            {
                            Parallel.For(0, currentCategory.Applications.Count, index =>
                                Dispatcher.InvokeAsync(() =>
                                {
                                    currentCategory.Applications[index].IsManipulated = true;
                                }));
                                }

                            _translate.X += e.DeltaManipulation.Translation.X;

                            // Same preview as in Line mode, on X; with the fixed Grid pitch the
                            // threshold is 212.5 pixels.
                            if (_translate.X - _originTranslate >
                                _threshold && _currentIndex > 0)
                            {
                                currentCategory.SelectionState = ESelectionState.Normal;
                                ViewModel.Categories[_currentIndex - 1].SelectionState =
                                    ESelectionState.Selected;
                            }
                            else if (_translate.X - _originTranslate <
                                     -_threshold && _currentIndex < ViewModel.Categories.Count - 1)
                            {
                                currentCategory.SelectionState = ESelectionState.Normal;
                                ViewModel.Categories[_currentIndex + 1].SelectionState =
                                    ESelectionState.Selected;
                            }
                            else
                            {
                                Parallel.For(0, ViewModel.Categories.Count, index =>
                                    Dispatcher.InvokeAsync(() =>
                                    {
                                        CategoryViewModel category = ViewModel.Categories[index];
                                        if (category.SelectionState == ESelectionState.Selected && category != currentCategory)
                                            category.SelectionState = ESelectionState.Normal;
                                    }));
                                currentCategory.SelectionState = ESelectionState.Selected;
                            }
                        }
                        e.Handled = true;
                    }
                    break;
                // Any other state scrolls vertically like Line but has no sideways hand-off, so
                // horizontal-dominant steps are left unhandled.
                default:
                    if (Math.Abs(e.DeltaManipulation.Translation.X) < Math.Abs(e.DeltaManipulation.Translation.Y))
                    {
                        var currentCategory = ViewModel.CurrentCategory;
                        if (currentCategory != null)
                        {
                            Parallel.For(0, currentCategory.Applications.Count, index =>
                                Dispatcher.InvokeAsync(() =>
                                {
                                    currentCategory.Applications[index].IsManipulated = true;
                                }));

                            _translate.Y += e.DeltaManipulation.Translation.Y;

                            if (_translate.Y - _originTranslate >
                                _threshold && _currentIndex > 0)
                            {
                                currentCategory.SelectionState = ESelectionState.Normal;
                                ViewModel.Categories[_currentIndex - 1].SelectionState =
                                    ESelectionState.Selected;
                            }
                            else if (_translate.Y - _originTranslate <
                                     -_threshold && _currentIndex < ViewModel.Categories.Count - 1)
                            {
                                currentCategory.SelectionState = ESelectionState.Normal;
                                ViewModel.Categories[_currentIndex + 1].SelectionState =
                                    ESelectionState.Selected;
                            }
                            else
                            {
                                Parallel.For(0, ViewModel.Categories.Count, index =>
                                    Dispatcher.InvokeAsync(() =>
                                    {
                                        CategoryViewModel category = ViewModel.Categories[index];
                                        if (category.SelectionState == ESelectionState.Selected && category != currentCategory)
                                            category.SelectionState = ESelectionState.Normal;
                                    }));
                                ViewModel.CurrentCategory.SelectionState =
                                    ESelectionState.Selected;
                            }
                        }
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Snaps the list on release: past the threshold it moves one category toward the drag,
        /// otherwise back to the current one. A drag of any length moves a single step, so in Line
        /// mode a 900-pixel downward drag from index 3 still goes to index 2. At the first or last
        /// category, ScrollToIndex clamps the step back into the list.
        /// </summary>
        private void Categories_OnTouchUp(object sender, TouchEventArgs e)
        {
            // Only a translation that moved more than 0.1 from the gesture origin, on the axis the
            // list scrolls along (X in Grid, else Y), snaps. Taps leave the list and the
            // IsManipulated flags untouched.
            if (Math.Abs((ViewModel.VisualState == EVisualState.Grid ? _translate.X : _translate.Y) - _originTranslate) > 0.1)
            {
                if (ViewModel.Categories != null && ViewModel.CurrentCategory != null)
                {
                    // Read from CurrentCategory, which the drag handlers above never change, so it
                    // is the category that was current during the drag.
                    int currentIndex = ViewModel.Categories.IndexOf(ViewModel.CurrentCategory);
                    switch (ViewModel.VisualState)
                    {
                        case EVisualState.Line:
                            if (_translate.Y - _originTranslate >
                                _threshold)
                                ScrollToIndex(currentIndex - 1);
                            else if (_translate.Y - _originTranslate <
                                     -_threshold)
                                ScrollToIndex(currentIndex + 1);
                            else
                                ScrollToIndex(currentIndex);
                            break;
                        case EVisualState.Grid:
                            if (_translate.X - _originTranslate >
                                _threshold)
                                ScrollToIndex(currentIndex - 1);
                            else if (_translate.X - _originTranslate <
                                     -_threshold)
                                ScrollToIndex(currentIndex + 1);
                            else
                                ScrollToIndex(currentIndex);
                            break;
                        default:
                            if (_translate.Y - _originTranslate >
                                _threshold)
                                ScrollToIndex(currentIndex - 1);
                            else if (_translate.Y - _originTranslate <
                                     -_threshold)
                                ScrollToIndex(currentIndex + 1);
                            else
                                ScrollToIndex(currentIndex);
                            break;
                    }
                    // Clears the flags set during the drag. The drag set them on the category that
                    // was current before ScrollToIndex above chose the new one.
                    foreach (var app in ViewModel.Categories[currentIndex].Applications)
                        app.IsManipulated = false;
                }
            }
        }

        /// <summary>
        /// Records per-gesture state only when no animation runs; during an animation the event is
        /// left unhandled and the fields keep their previous values.
        /// </summary>
        private void Categories_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            if (!_isAnimating)
            {
                // Measuring in the main window's coordinates keeps the deltas independent of the
                // list's RenderTransform, which the drag itself changes.
                e.ManipulationContainer = Application.Current.MainWindow;
                switch (ViewModel.VisualState)
                {
                    case EVisualState.Line:
                        _originTranslate = _translate.Y;
                        break;
                    case EVisualState.Grid:
                        _originTranslate = _translate.X;
                        break;
                    default:
                        _originTranslate = _translate.Y;
                        break;
                }

                _currentIndex = ViewModel.Categories.IndexOf(ViewModel.CurrentCategory);
                _horizontalMove = false;
                // Can be null when no CategoryView is found for the current category's container;
                // every later use checks it.
                _currentCategoryView = UI.GetChildOfType<CategoryView>(CategoriesList.ItemContainerGenerator.ContainerFromItem(ViewModel.CurrentCategory));
                // The LoopPanel receives every gesture start, before it is known whether the
                // gesture will go sideways.
                if (_currentCategoryView != null)
                    _currentCategoryView.LoopPanel_OnManipulationStarting(_currentCategoryView.LoopPanel, e);
                e.Handled = true;
            }
        }

        #endregion
        #region helpers

        #region animations

        /// <summary>
        /// Eases slot 0 of target's RenderTransform group from one offset to another over duration
        /// seconds. Callers store the target transform in slot 0 first, so the animation drives
        /// that same object. With FillBehavior.HoldEnd the end values hold until Completed stops
        /// the storyboard, and because that transform already has those values as its own, the list
        /// stays in place when the hold is released.
        /// </summary>
        private void AnimateTranslation(TranslateTransform from, TranslateTransform to, double duration,
                                           QuarticEase quarticEase, FrameworkElement target)
        {
            // Cleared only in Completed, so delta steps and new manipulations are ignored for the
            // whole 0.5 seconds that the callers pass.
            _isAnimating = true;

            DoubleAnimation translateBackX = new DoubleAnimation(from.X, to.X,
                                                                 TimeSpan.FromSeconds(duration),
                                                                 FillBehavior.HoldEnd)
            {
                EasingFunction = quarticEase
            };

            DoubleAnimation translateBackY = new DoubleAnimation(from.Y, to.Y,
                                                                 TimeSpan.FromSeconds(duration),
                                                                 FillBehavior.HoldEnd)
            {
                EasingFunction = quarticEase
            };

            Storyboard sb = new Storyboard();

            Storyboard.SetTarget(translateBackX, target);
            Storyboard.SetTargetProperty(translateBackX,
                                         new PropertyPath(
                                             "(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)"));
            sb.Children.Add(translateBackX);

            Storyboard.SetTarget(translateBackY, target);
            Storyboard.SetTargetProperty(translateBackY,
                                         new PropertyPath(
                                             "(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.Y)"));
            sb.Children.Add(translateBackY);

            // Stopping removes the held animated values, so later drags, which set _translate's X
            // and Y directly, take effect instead of being overridden by the animation.
            sb.Completed += delegate
                {
                    Dispatcher.Invoke(new Action(() =>
                        {
                            sb.Children.Remove(translateBackX);
                            sb.Children.Remove(translateBackY);
                            sb.Stop();
                            sb = null;
                            _isAnimating = false;
                        }));
                };

            sb.Begin();
        }

        /// <summary>
        /// Moves to a category: clamps index, builds the target offset, resets the old category and
        /// its applications to Normal, makes the new one CurrentCategory and Selected (its
        /// CurrentApplication too in Line mode), then animates and refreshes the arrows. Snaps
        /// after drags, arrow navigation and the initial load all go through here.
        /// </summary>
        private void ScrollToIndex(int index)
        {
            var from = _translate.Clone();

            if (ViewModel.Categories != null )
            {
                // With 5 categories, 7 becomes 4 and -1 becomes 0.
                index = Math.Min(Math.Max(0, index), ViewModel.Categories.Count - 1);
                switch (ViewModel.VisualState)
                {
                    case EVisualState.Line:
                        _translate = new TranslateTransform(0, ListMargin - index * _itemPitch);
                        (CategoriesList.RenderTransform as TransformGroup).Children[0] = _translate;
                        
                        break;
                    case EVisualState.Grid:
                        _translate = new TranslateTransform(ListMargin - (index * _itemPitch), GridTopMargin);
                        (CategoriesList.RenderTransform as TransformGroup).Children[0] = _translate;
                        break;
                    default:
                        _translate = new TranslateTransform(0, ListMargin - (index * _itemPitch));
                        (CategoriesList.RenderTransform as TransformGroup).Children[0] = _translate;
                        break;
                }
                // The old category is reset before CurrentCategory changes; if index points at the
                // same category, it is reset and then reselected below.
                if (ViewModel.CurrentCategory != null)
                {
                    ViewModel.CurrentCategory.SelectionState = Models.ESelectionState.Normal;
                    foreach (var app in ViewModel.CurrentCategory.Applications)
                        app.SelectionState = Models.ESelectionState.Normal;
                }
                ViewModel.CurrentCategory = ViewModel.Categories[index];
            }

            if (ViewModel.CurrentCategory != null)
            {
                ViewModel.CurrentCategory.SelectionState = Models.ESelectionState.Selected;
                if (ViewModel.VisualState == EVisualState.Line && ViewModel.CurrentCategory.CurrentApplication != null)
                    ViewModel.CurrentCategory.CurrentApplication.SelectionState = ESelectionState.Selected;
            }

            // The new instance is already in slot 0, so the animation drives it from the old
            // offset to its own values.
            AnimateTranslation(from, _translate, 0.5, new QuarticEase { EasingMode = EasingMode.EaseOut }, CategoriesList);

            // Stored after clamping, so the next drag preview and arrow navigation step from the
            // category actually shown; if Categories is null, the index is stored unclamped.
            _currentIndex = index;

            CheckArrowVisibility();
        }

        #endregion
        /// <summary>
        /// Shows the category arrows except at the ends of the list. In Line mode both application
        /// arrows show when the category has more than one application; in other modes they follow
        /// the category ends. Requires ViewModel.Categories to be set.
        /// </summary>
        private void CheckArrowVisibility()
        {
            int index = ViewModel.Categories.IndexOf(ViewModel.CurrentCategory);
            CatNavUp.Visibility = index == 0 ? Visibility.Collapsed : Visibility.Visible;
            CatNavDown.Visibility = index == ViewModel.Categories.Count - 1 ? Visibility.Collapsed : Visibility.Visible;

            // With no current category or no applications, all four arrows are hidden, overriding
            // the category arrows set above; IndexOf returns -1 in that case, which would
            // otherwise show both.
            if ((ViewModel.CurrentCategory == null || ViewModel.CurrentCategory.Applications == null))
            {
                AppNavLeft.Visibility = AppNavRight.Visibility = CatNavUp.Visibility = CatNavDown.Visibility = Visibility.Collapsed;
            }
            else if (ViewModel.VisualState == EVisualState.Line)
            {
                AppNavLeft.Visibility = AppNavRight.Visibility = ViewModel.CurrentCategory.Applications.Count > 1
                               ? Visibility.Visible
                               : Visibility.Collapsed;
            }
            else
            {
                // Outside Line mode the left and right arrows mirror the category position; a
                // single category hides both, since index 0 is also Count - 1.
                AppNavLeft.Visibility = index == 0 ? Visibility.Collapsed : Visibility.Visible;
                AppNavRight.Visibility = index == ViewModel.Categories.Count - 1 ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        #endregion
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Releases the transform, the list items, the view model handlers and the timer. It does
        /// this work only when called on the view's dispatcher thread, where Invoke runs the action
        /// inline; from any other thread the call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (Dispatcher.CheckAccess())
                Dispatcher.Invoke(() =>
                {
                    if (Transform != null)
                        Transform.Children.Clear();
                    _translate = null;
                    Transform = null;

                    if (CategoriesList != null)
                    {
                        CategoriesList.RenderTransform = null;
                        CategoriesList.ItemsSource = null;
                        CategoriesList.Items.Clear();
                    }
                    // After this, CategoriesList, Transform and _translate are null, so no handler
                    // that uses them may run on this instance again.
                    CategoriesList = null;

                    // Handlers are detached before ViewModel is set to null, because after that
                    // the getter returns null and the subscriptions can no longer be reached.
                    if (ViewModel != null)
                    {
                        ViewModel.VisualStateChanged -= OnVisualStateChanged;
                        ViewModel.CategoryNavigationRequested -= OnCategoryNavigationRequested;
                    }

                    // Clears DataContext through the property setter.
                    ViewModel = null;

                    // Stopping the timer and detaching the tick handler keeps it from updating the
                    // view after disposal.
                    if(_dateTimer!= null)
                    {
                    _dateTimer.Stop();
                    _dateTimer.Tick -= DateTimerOnTick;
                    }
                        _dateTimer = null;
                });
        }


        #endregion

        #region destructor


        /// <summary>
        /// Runs on the finalizer thread, where the dispatcher check in Dispose fails, so
        /// finalization releases nothing.
        /// </summary>
        ~LauncherView()
        {
            Dispose();
        }

        #endregion
    }
}
