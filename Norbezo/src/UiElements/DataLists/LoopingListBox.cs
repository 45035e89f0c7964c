/*
 * Shows items in a LoopPanel that the user scrolls by touch: drags move the panel's Offset, which
 * is measured in items, and selection animates it so the chosen item sits at its origin position.
 * On Loaded the panel is found in the visual tree, given Orientation and Velocity, hooked to
 * manipulation events, and its starting Offset is kept as _originOffset; until then LoopPanel is
 * null. When a gesture completes, a short one selects the tapped item and a longer one snaps to
 * the nearest item, and ScrollToIndex takes the shorter way round the loop.
 */
namespace Norbezo.UiElements.DataLists
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Panels;
    using Utils;

    public class LoopingListBox : ListBox
    {
        /// <summary>
        /// AddOwner reuses LoopPanel's identifiers, so OffsetProperty here is the same identifier
        /// that ScrollToIndex and Translate animate on the panel; apart from Orientation, which is
        /// copied on Loaded, values set on this control are not passed to the panel.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = LoopPanel.OffsetProperty.AddOwner(typeof(LoopingListBox));

        public static readonly DependencyProperty OrientationProperty = LoopPanel.OrientationProperty.AddOwner(typeof(LoopingListBox));

        public static readonly DependencyProperty RelativeOffsetProperty = LoopPanel.RelativeOffsetProperty.AddOwner(typeof(LoopingListBox));

        public static readonly DependencyProperty CenterOnItemProperty = DependencyProperty.Register("CenterOnItem", typeof(bool), typeof(LoopingListBox), new PropertyMetadata(true));

        /// <summary>
        /// Drag units per item: the delta handler divides horizontal translation by the panel's
        /// copy of this value, so with 400 a 200-unit drag moves Offset by half an item. It is
        /// copied to the panel only on Loaded.
        /// </summary>
        public static readonly DependencyProperty VelocityProperty = DependencyProperty.Register("Velocity", typeof(int), typeof(LoopingListBox), new PropertyMetadata(400));

        /// <summary>
        /// Applied as SelectedIndex at the end of Loaded; the default -1 leaves nothing selected.
        /// </summary>
        public static readonly DependencyProperty DefaultSelectedIndexProperty = DependencyProperty.Register("DefaultSelectedIndex", typeof(int), typeof(LoopingListBox), new PropertyMetadata(-1));

        /// <summary>
        /// Panel Offset at load; snaps and ScrollToIndex rest item i at this plus i.
        /// </summary>
        private double _originOffset;

        /// <summary>
        /// Cumulative horizontal translation of the current gesture, updated only by deltas that
        /// are mostly horizontal and reset to 0 on completion.
        /// </summary>
        private double _deltaX;

        public event EventHandler LoopPanelManipulationDelta;

        public event EventHandler LoopPanelManipulationComplete;
        public LoopingListBox()
        {
            // Containers get a Border bound to the item's brush, thickness, background and padding
            // around a ContentPresenter, with none of the stock selection visuals.
            var containerStyle = new Style(typeof(ListBoxItem));
            var templateBorder = new FrameworkElementFactory(typeof(Border));
            templateBorder.SetValue(
                Control.BorderBrushProperty,
                new TemplateBindingExtension(Control.BorderBrushProperty));
            templateBorder.SetValue(
                Control.BorderThicknessProperty,
                new TemplateBindingExtension(Control.BorderThicknessProperty));
            templateBorder.SetValue(
                Control.BackgroundProperty,
                new TemplateBindingExtension(Control.BackgroundProperty));
            templateBorder.SetValue(
                Control.PaddingProperty,
                new TemplateBindingExtension(Control.PaddingProperty));
            templateBorder.SetValue(SnapsToDevicePixelsProperty, true);
            var templateVisual = new FrameworkElementFactory(typeof(ContentPresenter));
            templateVisual.SetValue(
                HorizontalAlignmentProperty,
                new TemplateBindingExtension(HorizontalContentAlignmentProperty));
            templateVisual.SetValue(
                VerticalAlignmentProperty,
                new TemplateBindingExtension(VerticalContentAlignmentProperty));
            templateVisual.SetValue(
                SnapsToDevicePixelsProperty,
                new TemplateBindingExtension(SnapsToDevicePixelsProperty));
            templateBorder.AppendChild(templateVisual);

            containerStyle.Setters.Add(
                new Setter
                {
                    Property = TemplateProperty,
                    Value = new ControlTemplate(typeof(ListBoxItem)) { VisualTree = templateBorder }
                });

            ItemContainerStyle = containerStyle;

            var panelBindingVisual = new FrameworkElementFactory(typeof(LoopPanel));
            // A transparent rather than null background makes gaps between items hit-testable, so
            // touches there still start manipulations.
            panelBindingVisual.SetValue(BackgroundProperty, Brushes.Transparent);
            ItemsPanel = new ItemsPanelTemplate { VisualTree = panelBindingVisual };

            SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            SetValue(ScrollViewer.VerticalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            Loaded += (sender, args) =>
            {
                // The panel exists only once the items template is applied, so it is looked up
                // here; if none is found, no manipulation is hooked up.
                LoopPanel = UI.GetChildOfType<LoopPanel>(this);
                if (LoopPanel != null)
                {
                    LoopPanel.Orientation = Orientation;
                    LoopPanel.Velocity = Velocity;
                    LoopPanel.IsManipulationEnabled = true;
                    LoopPanel.ManipulationInertiaStarting += LoopPanel_OnManipulationInertiaStarting;
                    LoopPanel.ManipulationDelta += LoopPanel_OnManipulationDelta;
                    LoopPanel.ManipulationStarting += LoopPanel_OnManipulationStarting;
                    LoopPanel.ManipulationCompleted += LoopPanel_OnManipulationCompleted;
                    _originOffset = LoopPanel.Offset;
                }

                SelectedIndex = DefaultSelectedIndex;
            };
            // Detaching here pairs with attaching in Loaded, so a control that is unloaded and
            // loaded again keeps a single set of handlers.
            Unloaded += (sender, args) =>
            {
                if (LoopPanel != null)
                {
                    LoopPanel.ManipulationInertiaStarting -= LoopPanel_OnManipulationInertiaStarting;
                    LoopPanel.ManipulationDelta -= LoopPanel_OnManipulationDelta;
                    LoopPanel.ManipulationStarting -= LoopPanel_OnManipulationStarting;
                    LoopPanel.ManipulationCompleted -= LoopPanel_OnManipulationCompleted;
                }
            };
            SelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CenterOnItem && e.AddedItems.Count > 0)
            {
                var index = ItemContainerGenerator.IndexFromContainer(ItemContainerGenerator.ContainerFromItem(e.AddedItems[0]));
                ScrollToIndex(index);
            }
        }

        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public double LoopPanelOffset
        {
            get { return LoopPanel.Offset; }
            set { LoopPanel.Offset = value; }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public double RelativeOffset
        {
            get { return (double)GetValue(RelativeOffsetProperty); }
            set { SetValue(RelativeOffsetProperty, value); }
        }

        public bool CenterOnItem
        {
            get { return (bool)GetValue(CenterOnItemProperty); }
            set { SetValue(CenterOnItemProperty, value); }
        }

        public int Velocity
        {
            get { return (int)GetValue(VelocityProperty); }
            set { SetValue(VelocityProperty, value); }
        }

        public int DefaultSelectedIndex
        {
            get { return (int)GetValue(DefaultSelectedIndexProperty); }
            set { SetValue(DefaultSelectedIndexProperty, value); }
        }

        protected InputDevice CapturedDevice { get; set; }

        protected LoopPanel LoopPanel { get; private set; }

        public void LoopPanel_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Manipulation positions and deltas are then reported relative to the main window
            // rather than to the panel.
            e.ManipulationContainer = Application.Current.MainWindow;
        }

        public void LoopPanel_OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            // WPF takes these per millisecond squared: 0.0048 units for translation and 0.00072
            // degrees for rotation.
            e.TranslationBehavior.DesiredDeceleration = 4800 / 1000000d;
            e.RotationBehavior.DesiredDeceleration = 720 / 1000000d;
            e.Handled = true;
        }

        public void LoopPanel_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // Only mostly sideways deltas change Offset; for example X -40 and Y 10 with Velocity
            // 400 raise Offset by 0.1, so dragging left moves Offset up.
            if (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))
            {
                LoopPanel.Offset -= e.DeltaManipulation.Translation.X / LoopPanel.Velocity;
                _deltaX = e.CumulativeManipulation.Translation.X;
            }

            // Raised on every delta, including vertical ones that left Offset unchanged.
            if (LoopPanelManipulationDelta != null)
            {
                LoopPanelManipulationDelta(this, new EventArgs());
            }
        }

        public void LoopPanel_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // The 10-unit limit on cumulative horizontal travel tells a tap from a drag; vertical
            // travel is not counted.
            if (Math.Abs(_deltaX) < 10)
            {
                // its a tap
                var hit = InputHitTest(e.ManipulationOrigin) as DependencyObject;
                // The hit element is matched by finding a child of the same type inside each
                // container; this requires ItemsSource to be set, and if no container holds the
                // hit element nothing is selected. A tap also ends with the wrap and event below.
                foreach (var item in ItemsSource)
                {
                    var container = ItemContainerGenerator.ContainerFromItem(item);
                    if (hit != null)
                    {
                        var control = UI.GetChildOfType(container, hit.GetType());
                        if (Equals(control, hit))
                        {
                            SelectedItem = item;
                            break;
                        }
                    }
                }
            }
            else
            {
                // Offset counts whole items from the origin, so the nearest item is the rounded
                // distance wrapped into the children; for example with five children 7.6 from the
                // origin gives item 3, and -2 wraps to 3.
                var index = (int)(Math.Round(LoopPanel.Offset - _originOffset) % LoopPanel.Children.Count);
                if (index < 0) index += LoopPanel.Children.Count;
                if (CenterOnItem)
                {
                    ScrollToIndex(index);
                }
            }
            _deltaX = 0;
            // Keeps Offset within one loop length; the C# remainder keeps the sign, so with five
            // children 12 becomes 2 and -7 becomes -2. A snap animation started above has a fixed
            // start and end, so it is unaffected.
            LoopPanel.Offset %= LoopPanel.Children.Count;

            if (LoopPanelManipulationComplete != null)
            {
                LoopPanelManipulationComplete(this, new EventArgs());
            }
        }

        /// <summary>
        /// Direct is the plain distance and wrapped is the distance the other way round. For
        /// example, with five children, Offset 4, origin 0 and index 1, direct is 3 and wrapped is
        /// 4 - 5 - 1 = -2, so destination is -2 and Offset animates from 4 up to 6 instead of down
        /// to 1.
        /// </summary>
        private void ScrollToIndex(int index)
        {
            var count = LoopPanel.Children.Count;
            var current = LoopPanel.Offset;
            var target = _originOffset + index;
            var direct = current - target;
            var wrapped = Math.Max(current, target) - count - Math.Min(target, current);
            var destination = Math.Abs(direct) < Math.Abs(wrapped) ? direct : Math.Sign(direct) * wrapped;

            // FillBehavior.Stop drops the animated value at the end, so the Completed handler
            // below sets the resting value to origin plus index rather than the animation's end
            // point.
            var animation = new DoubleAnimation(LoopPanel.Offset, LoopPanel.Offset - destination, new Duration(TimeSpan.FromSeconds(0.5)), FillBehavior.Stop)
            {
                EasingFunction = new QuinticEase { EasingMode = EasingMode.EaseOut },
            };
            // Setting a different index raises SelectionChanged, which calls this method again
            // when CenterOnItem is on.
            SelectedIndex = index;
            animation.Completed += (sender, args) => LoopPanel.Offset = _originOffset + index;
            LoopPanel.BeginAnimation(OffsetProperty, animation);
        }

        /// <summary>
        /// Animates the panel's Offset down by offset items over each duration, repeated as
        /// repeatBehavior says; HoldEnd keeps the animated value over later writes to Offset until
        /// StopTranslate.
        /// </summary>
        public void Translate(int offset, double duration, RepeatBehavior repeatBehavior)
        {
            var animation = new DoubleAnimation(LoopPanel.Offset, LoopPanel.Offset - offset, new Duration(TimeSpan.FromSeconds(duration)), FillBehavior.HoldEnd)
            {
                RepeatBehavior = repeatBehavior,
            };
            LoopPanel.BeginAnimation(OffsetProperty, animation);
        }

        /// <summary>
        /// Reads the current animated value, removes the animation, then writes that value back, so
        /// the panel stays where it stopped instead of returning to its base value.
        /// </summary>
        public void StopTranslate()
        {
            var offset = LoopPanel.Offset;
            LoopPanel.BeginAnimation(OffsetProperty, null);
            LoopPanel.Offset = offset;
        }
    }
}
