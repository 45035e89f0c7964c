using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Norbezo.Extensions;

namespace Norbezo.UiElements.Panels
{
    /// <summary>
    /// Layout panel arranging its children alongside a virtual cyclic infinite loop.
    /// Children are thought to be lined up linearly and looped around through the end
    /// so that the last child is followed by the first one.
    /// The viewport is linked to the loop so that when the <see cref="Offset"/> property
    /// is increased the viewport moves in the same direction as the children,
    /// such that when the last child is reached, the first one will appear as if
    /// it is the next element that follows the last one.
    /// The <see cref="Offset"/> property specifies the relative position in the virtual
    /// loop at which the viewpoint is located. An integer <see cref="Offset"/> value and a
    /// fractional one will respectively specify the top-left corners and subpixel
    /// positions at which the children elements will be drawn.
    /// </summary>
    public class LoopPanel : Panel
    {
        #region Private fields and constants.

        /// <summary>
        /// One class handler serves every LoopPanel. Class handlers run before instance handlers,
        /// so the panel sees bring-into-view requests from its descendants first.
        /// </summary>
        static LoopPanel()
        {
            EventManager.RegisterClassHandler(
                typeof(LoopPanel),
                RequestBringIntoViewEvent,
                new RequestBringIntoViewEventHandler(OnRequestBringIntoView));
        }

        public LoopPanel()
        {
            // -1 means no pivot yet. ArrangeOverride sets the real index.
            PivotalChildIndex = -1;
            // Render transforms scale or rotate around the panel's centre.
            RenderTransformOrigin = new Point(0.5, 0.5);
        }

        /// <summary>
        /// Tracks whether this LoopPanel has already been measured at least once.
        /// </summary>
        private bool isMeasured;
        /// <summary>
        /// Tracks whether this LoopPanel is calling Measure on its children.
        /// </summary>
        private bool inMeasure;

        #endregion

        #region Layout

        protected override Size MeasureOverride(Size availableSize)
        {
            Size desiredSize = new Size();
            // Lets OnVisualChildrenChanged ignore child changes made while measuring. The finally
            // block clears the flag even if a child's Measure throws.
            inMeasure = true;
            try
            {
                UIElementCollection children = InternalChildren;
                bool isHorizontal = Orientation == Orientation.Horizontal;

                // Children get unlimited space along the loop direction
                Size childConstraint = availableSize;
                // Unlimited length along the loop makes each child report its natural length.
                // Arrange and Scroll use that DesiredSize as the child's length in the loop.
                if (isHorizontal)
                    childConstraint.Width = double.PositiveInfinity;
                else
                    childConstraint.Height = double.PositiveInfinity;

                for (int i = 0, count = children.Count; i < count; i++)
                {
                    UIElement child = children[i];
                    child.Measure(childConstraint);
                    Size childSize = child.DesiredSize;
                    if (isHorizontal)
                    {
                        desiredSize.Width += childSize.Width;
                        desiredSize.Height = Math.Max(desiredSize.Height, childSize.Height);
                    }
                    else
                    {
                        desiredSize.Width = Math.Max(desiredSize.Width, childSize.Width);
                        desiredSize.Height += childSize.Height;
                    }
                }

                // The children's total length can exceed the available space because the loop
                // wraps, so the desired length is capped. With infinite available space the full
                // sum is kept.
                if (isHorizontal)
                    desiredSize.Width = Math.Min(availableSize.Width, desiredSize.Width);
                else
                    desiredSize.Height = Math.Min(availableSize.Height, desiredSize.Height);

                isMeasured = true;
            }
            finally
            {
                inMeasure = false;
            }
            return desiredSize;
        }

        /// <summary>
        /// Keeps the current view stable when children are added or removed.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            // Offset is left alone until the first measure and while children are being measured.
            if (inMeasure || !isMeasured)
                return;

            int count = InternalChildren.Count;
            if (visualAdded != null)
            {
                // Maps Offset into [0, count). Here count already includes any added child. For
                // example, -0.5 with 4 children becomes 3.5, so the pivot is 3.
                double computedOffset = Offset % count;
                if (computedOffset < 0)
                    computedOffset += count;
                int pivotIndex = (int)computedOffset;
                // count - 1 is the child count before the addition. Each completed lap is now one
                // child longer, so Offset grows by one per lap. For example, Offset 7.5 with 3 old
                // children gives 7 / 3 = 2, so Offset becomes 9.5. Integer division truncates
                // toward zero, and a negative Offset gets an extra -1.
                if (pivotIndex != PivotalChildIndex && count > 1)
                    Offset = Offset + ((int)Offset / (count - 1) + (Offset < 0 ? -1 : 0));
            }

            // count is already the reduced count. For example, Offset 9.5 with 3 children left
            // gives 9 / 3 = 3, so Offset becomes 6.5.
            if (visualRemoved != null && count > 0)
                Offset = Offset - ((int)Offset / count + (Offset < 0 ? -1 : 0));

            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }

        /// <summary>
        /// Handles requests to bring child elements into view by translating from the world-space child coordinates to the panel's
        /// coordinate space and then bringing the corresponding rectangle into view.
        /// </summary>
        private static void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            LoopPanel panel = sender as LoopPanel;

            DependencyObject childAsDependencyObject = e.TargetObject;
            // Requests aimed at the panel itself, or made while BringChildrenIntoView is false,
            // are left for ancestors.
            if ((panel.BringChildrenIntoView) && (childAsDependencyObject != panel))
            {
                // locate the child UIElement which is the parent of the element to bring into view
                UIElement childAsUIElement = null;
                // Walks up the visual tree to the direct child of this panel that contains the
                // target. The walk stops at the panel.
                while (childAsDependencyObject != null)
                {
                    // if the current ancestor is a UIElement and a child of the LoopPanel, then use that
                    if ((childAsDependencyObject is UIElement) && panel.InternalChildren.Contains(childAsDependencyObject as UIElement))
                    {
                        childAsUIElement = childAsDependencyObject as UIElement;
                        break;
                    }

                    // otherwise, move to that ancestor's parent
                    childAsDependencyObject = VisualTreeHelper.GetParent(childAsDependencyObject);
                    if (childAsDependencyObject == panel)
                        break;
                }

                // translate the UIElement to be brought into view into the ancestor's coordinate space
                if ((childAsUIElement != null) && panel.InternalChildren.Contains(childAsUIElement))
                {
                    // Marked handled so that ancestors do not scroll for the same request.
                    e.Handled = true;

                    // locate the target UIElement in the ancestor UIElement's coordinate space
                    GeneralTransform transform = childAsUIElement.TransformToAncestor(panel);
                    Rect targetRect = transform.TransformBounds(new Rect(new Point(0, 0), childAsUIElement.RenderSize));

                    // bounds of the panel's visible area
                    Rect childViewportBounds = new Rect(new Point(0, 0), panel.RenderSize);

                    // determine what, if any, of the target bounds is currently visible in the viewport
                    Rect visibleTargetRect = Rect.Intersect(childViewportBounds, targetRect);
                    // If the target is already fully visible, within tolerance, nothing scrolls.
                    if (!visibleTargetRect.AreVirtuallyEqual(targetRect))
                    {
                        // only shift if we're currently off target
                        if (!visibleTargetRect.IsEmpty)
                        {
                            // the target element is partially visible so determine whether we have to shift the target element into full view or not
                            panel.Scroll(
                                panel.Orientation == Orientation.Horizontal
                                    ? (targetRect.X.AreVirtuallyEqual(visibleTargetRect.X)
                                        ? targetRect.Width - visibleTargetRect.Width + Math.Min(0, panel.RenderSize.Width - targetRect.Width)
                                        : targetRect.X - visibleTargetRect.X)
                                    : (targetRect.Y.AreVirtuallyEqual(visibleTargetRect.Y)
                                        ? targetRect.Height - visibleTargetRect.Height + Math.Min(0, panel.RenderSize.Height - targetRect.Height)
                                        : targetRect.Y - visibleTargetRect.Y));
                        }
                        else
                        {
                            // the target element is completely out of view so just shift it in to view
                            panel.Scroll(panel.Orientation == Orientation.Horizontal
                                ? (targetRect.Right.StrictlyLessThan(0)
                                    ? targetRect.X
                                    : targetRect.Right - panel.RenderSize.Width + Math.Min(0, panel.RenderSize.Width - targetRect.Width))
                                : (targetRect.Bottom.StrictlyLessThan(0)
                                    ? targetRect.Y
                                    : targetRect.Bottom - panel.RenderSize.Height + Math.Min(0, panel.RenderSize.Height - targetRect.Height)));
                        }
                    }
                }
            }
        }

        #region Offset

        public static readonly DependencyProperty BringChildrenIntoViewProperty = DependencyProperty.Register(
            "BringChildrenIntoView", typeof(bool), typeof(LoopPanel), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Only arrange depends on Offset, so changing it never triggers a re-measure. It binds
        /// two-way by default, so Scroll writes back to the bound source.
        /// </summary>
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(
            "Offset", typeof(double), typeof(LoopPanel), new FrameworkPropertyMetadata(.5, FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty VelocityProperty = DependencyProperty.Register(
                                                "Velocity", typeof(int), typeof(LoopPanel), new PropertyMetadata(0));
        public static readonly DependencyProperty OrientationProperty = StackPanel.OrientationProperty.AddOwner(typeof(LoopPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));

        public static readonly DependencyProperty RelativeOffsetProperty = DependencyProperty.Register(
            "RelativeOffset", typeof(double), typeof(LoopPanel),
            new FrameworkPropertyMetadata(.5, FrameworkPropertyMetadataOptions.AffectsArrange), IsRelativeOffsetValid);

        /// <summary>
        /// Rejects NaN, the infinities and anything outside [0, 1]. WPF then throws
        /// ArgumentException from SetValue.
        /// </summary>
        private static bool IsRelativeOffsetValid(object value)
        {
            double newOffset = (double)value;
            return !double.IsNaN(newOffset) && !double.IsPositiveInfinity(newOffset) && !double.IsNegativeInfinity(newOffset)
                   && newOffset >= 0 && newOffset <= 1;
        }

        /// <summary>
        /// If true, then whenever a child element is brought into view this LoopPanel will scroll until that child
        /// is visible. If false, the request is left unhandled so that an ancestor may handle it.
        /// </summary>
        public bool BringChildrenIntoView
        {
            get { return (bool)GetValue(BringChildrenIntoViewProperty); }
            set { SetValue(BringChildrenIntoViewProperty, value); }
        }

        /// <summary>
        /// Specifies the offset of the viewport in the virtual cyclic loop.
        /// </summary>
        public double Offset
        {
            get { return (double)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }

        public int Velocity
        {
            get { return (int)GetValue(VelocityProperty); }
            set { SetValue(VelocityProperty, value); }
        }

        /// <summary>
        /// Specifies the dimension along which child elements are arranged.
        /// </summary>
        /// <value>The orientation to set.</value>
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Determines the position within the panel at which Offset is applied,
        /// normalized betwwen 0 and 1;
        /// Defaults to 0.5, indicating that offsetting starts at the center of
        /// the panel and is extended towards both sides.
        /// </summary>
        public double RelativeOffset
        {
            get { return (double)GetValue(RelativeOffsetProperty); }
            set { SetValue(RelativeOffsetProperty, value); }
        }

        /// <summary>
        /// Index of the local element appearing first in the loop at the current offset.
        /// </summary>
        internal int PivotalChildIndex { get; private set; }

        /// <summary>
        /// Converts a distance in pixels into Offset units, walking child by child, because one
        /// Offset unit is one whole child whatever its length. It starts from the pivot child of the
        /// current Offset, found as arrange finds it, so it needs no arrange pass first.
        /// </summary>
        public void Scroll(double viewportUnits)
        {
            int count = InternalChildren.Count;
            if (count == 0)
                return;

            double offset = Offset;
            double computedOffset = Offset % count;
            if (computedOffset < 0) computedOffset = (computedOffset + count) % count;
            int firstIndex = (int)computedOffset;

            bool horizontal = Orientation == Orientation.Horizontal;

            bool forward = viewportUnits > 0;
            int dir = forward ? 1 : -1;

            double remainingOffset = Math.Abs(viewportUnits);

            UIElement nextChild = InternalChildren[firstIndex];
            double itemLength = horizontal ? nextChild.DesiredSize.Width : nextChild.DesiredSize.Height;

            // Position inside the pivot child as a fraction, as arrange places it: -1.25 gives 0.75,
            // and a whole Offset gives 0.
            double factor = computedOffset - Math.Truncate(computedOffset);
            // Pixels left in the pivot child in the scroll direction. For example, length 80 and
            // factor 0.25 going forward leave 60.
            double spaceOnFirst = forward ? itemLength - factor * itemLength : factor * itemLength;
            if (DoubleExtensions.LessThanOrVirtuallyEqual(spaceOnFirst, remainingOffset))
            {
                // Snaps to the pivot's boundary. Rounding removes floating drift so later
                // whole-child steps stay integral.
                offset = Math.Round(forward ? offset + 1 - factor : offset - factor);
                remainingOffset -= spaceOnFirst;

                while (DoubleExtensions.StrictlyGreaterThan(remainingOffset, 0))
                {
                    // Steps to the next or previous child, wrapping at either end.
                    firstIndex = forward ? (firstIndex + 1) % count : (firstIndex == 0 ? count - 1 : firstIndex - 1);
                    nextChild = InternalChildren[firstIndex];
                    itemLength = horizontal ? nextChild.DesiredSize.Width : nextChild.DesiredSize.Height;
                    if (DoubleExtensions.LessThanOrVirtuallyEqual(itemLength, remainingOffset))
                    {
                        offset += dir;
                        remainingOffset -= itemLength;
                    }
                    else
                    {
                        // Partial child: remaining 30 pixels over a 60-pixel child adds 0.5.
                        offset += remainingOffset * dir / itemLength;
                        remainingOffset = 0;
                        break;
                    }
                }
            }
            else
            {
                offset += remainingOffset * dir / itemLength;
                remainingOffset = 0;
            }

            // Set once so that only one arrange pass follows.
            Offset = offset;
        }

        #endregion

        /// <summary>
        /// Sets the elements' layout to follow the Offset based cyclic
        /// infinite loop.
        /// </summary>
        /// <param name="finalSize">Size of the parent panel.</param>
        protected override Size ArrangeOverride(Size finalSize)
        {
            UIElementCollection children = InternalChildren;
            bool isHorizontal = Orientation == Orientation.Horizontal;
            Rect rcChild = new Rect();
            double previousChildSize = 0.0;
            int childCount = children.Count;
            Rect rcBounds = new Rect(finalSize);
            double adjacentItemStart = 0.0;
            double opposingItemStart = 0.0;
            int nextOpposing = 0;
            int nextAdjacent = 0;

            PivotalChildIndex = -1;

            // Arrange Pivot
            if (childCount > 0)
            {
                double computedOffset = Offset % childCount;
                // The second modulo keeps the index below childCount when a tiny negative
                // remainder plus childCount rounds up to childCount. For example, -1.25 with 4
                // children becomes 2.75, so the pivot is 2.
                if (computedOffset < 0) computedOffset = (computedOffset + childCount) % childCount;
                PivotalChildIndex = (int)computedOffset;
                nextAdjacent = (PivotalChildIndex + 1) % childCount;
                nextOpposing = PivotalChildIndex == 0 ? childCount - 1 : PivotalChildIndex - 1;

                UIElement pivotChild = children[PivotalChildIndex];

                if (isHorizontal)
                {
                    previousChildSize = pivotChild.DesiredSize.Width;
                    // Places the pivot so the point at RelativeOffset across the panel falls at
                    // the fractional part of Offset inside it. Example: width 400, RelativeOffset
                    // 0.5, pivot 100 wide, fraction 0.25 gives X = 175.
                    rcChild.X = finalSize.Width * RelativeOffset - (previousChildSize * (computedOffset - Math.Truncate(computedOffset)));
                    rcChild.Width = previousChildSize;
                    adjacentItemStart = rcChild.X + previousChildSize;
                    opposingItemStart = rcChild.X;
                    rcChild.Height = Math.Max(finalSize.Height, pivotChild.DesiredSize.Height); // Use Available height
                }
                else
                {
                    previousChildSize = pivotChild.DesiredSize.Height;
                    rcChild.Y = finalSize.Height * RelativeOffset - (previousChildSize * (computedOffset - Math.Truncate(computedOffset)));
                    rcChild.Height = previousChildSize;
                    adjacentItemStart = rcChild.Y + previousChildSize;
                    opposingItemStart = rcChild.Y;
                    rcChild.Width = Math.Max(finalSize.Width, pivotChild.DesiredSize.Width); // Use Available width
                }

                // Always arrange
                pivotChild.Arrange(rcChild);
            }

            // adjacentHitEdge marks that the adjacent (after-pivot) side has left the viewport.
            // opposingHitEdge marks the same for the opposing side.
            bool opposingHitEdge = false; bool adjacentHitEdge = false;
            #region Arrange Everything Else
            for (int i = 1; i < childCount; i++)
            {
                // Children alternate sides, starting after the pivot. Once one side is out of
                // view, the rest go to the other side. The indices walk toward each other, so each
                // child is placed exactly once.
                bool isAdjacent = i % 2 == 1;
                if (isAdjacent && adjacentHitEdge && !opposingHitEdge)
                { isAdjacent = false; }
                else if (!isAdjacent && (opposingHitEdge && !adjacentHitEdge)) { isAdjacent = true; }

                int currentSibling = nextAdjacent;
                if (isAdjacent) { nextAdjacent = (nextAdjacent + 1) % childCount; }
                else { currentSibling = nextOpposing; nextOpposing = nextOpposing > 0 ? nextOpposing - 1 : childCount - 1; }

                UIElement child = children[currentSibling];
                var childWasOnScreen = false;

                if (!adjacentHitEdge || !opposingHitEdge)
                {
                    if (isHorizontal)
                    {
                        previousChildSize = child.DesiredSize.Width;
                        if (isAdjacent) { rcChild.X = adjacentItemStart; } else { rcChild.X = opposingItemStart - previousChildSize; }

                        rcChild.Width = previousChildSize;
                        rcChild.Height = Math.Max(finalSize.Height, child.DesiredSize.Height); // Use Available height
                    }
                    else
                    {
                        previousChildSize = child.DesiredSize.Height;
                        if (isAdjacent) { rcChild.Y = adjacentItemStart; } else { rcChild.Y = opposingItemStart - previousChildSize; }

                        rcChild.Height = previousChildSize;
                        rcChild.Width = Math.Max(finalSize.Width, child.DesiredSize.Width); // Use Available width
                    }

                    var intersectedChildBounds = Rect.Intersect(rcChild, rcBounds);

                    // The tiny-area threshold counts a child that only touches the viewport edge
                    // as out of view.
                    if (!intersectedChildBounds.IsEmpty && (intersectedChildBounds.Width * intersectedChildBounds.Height) > 0.0000000001 /* filter out virtual area */)
                    {
                        // We're within view! Increment our adjacent or opposing position.
                        if (isHorizontal)
                        {
                            if (isAdjacent) { adjacentItemStart = rcChild.X + previousChildSize; }
                            else { opposingItemStart = rcChild.X; }
                        }
                        else
                        {
                            if (isAdjacent) { adjacentItemStart = rcChild.Y + previousChildSize; }
                            else { opposingItemStart = rcChild.Y; }
                        }

                        child.Arrange(rcChild);
                        childWasOnScreen = true;
                    }
                    else
                    {
                        // We're out of view, update the reference flag
                        if (isAdjacent) { adjacentHitEdge = true; }
                        else { opposingHitEdge = true; }
                    }
                }

                // Offscreen children are arranged with zero size. Their side's running position
                // still advances, keeping loop order for the next pass.
                if (!childWasOnScreen)
                {

                    // This child is currently offscreen. Detect which direction it needs to go and arrange it there
                    if (isAdjacent && adjacentHitEdge)
                    {
                        if (isHorizontal)
                        {
                            rcChild.X = adjacentItemStart;
                            adjacentItemStart = rcChild.X + child.DesiredSize.Width;
                        }
                        else
                        {
                            rcChild.Y = adjacentItemStart;
                            adjacentItemStart = rcChild.Y + child.DesiredSize.Height;
                        }

                        rcChild.Width = 0.0;
                        rcChild.Height = 0.0;
                        child.Arrange(rcChild);
                    }
                    else if (!(isAdjacent) && opposingHitEdge)
                    {
                        if (isHorizontal)
                        {
                            rcChild.X = opposingItemStart - child.DesiredSize.Width;
                            opposingItemStart = rcChild.X;
                        }
                        else
                        {
                            rcChild.Y = opposingItemStart - child.DesiredSize.Height;
                            opposingItemStart = rcChild.Y;
                        }

                        rcChild.Width = 0.0;
                        rcChild.Height = 0.0;
                        child.Arrange(rcChild);
                    }
                }
            }
            #endregion

            return finalSize;
        }

        #endregion

    }
}
