using System;
using System.Windows;
using System.Windows.Controls;

namespace Norbezo.UiElements.Panels
{
    /// <summary>
    /// Places children, at their natural sizes, evenly around an ellipse centred in the panel.
    /// </summary>
    public class RadialPanel : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            // Children are measured without limits to get their natural size. The base call
            // returns an empty size, so the panel itself requests no space.
            foreach (UIElement child in Children)
                child.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

            return base.MeasureOverride(availableSize);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // bypass arrange logic when there is nothing to arrange
            if (Children.Count == 0)
                return finalSize;

            // calculate angle between children (at full circle) & their maximum dimensions
            double currentAngle = 0;
            // Angle step in radians. For example, 4 children give π/2.
            double angleStep = (360d / Children.Count) * (Math.PI / 180); // convert angle to RADIANS
            // A 240-wide panel gives a horizontal radius of 100, leaving room inside the
            // half-width of 120.
            double maxItemRadiusX = finalSize.Width / 2.4; // NOTE: item[n] radius DOESN'T vary based on item width!
            double maxItemRadiusY = finalSize.Height / 2.4; // NOTE: item[n] radius DOESN'T vary based on item height!

            // arrange elements in radial pattern around center of panel
            foreach (UIElement nextItem in Children)
            {
                // calculate & arrange next element
                Point childCenterOffset = new Point(Math.Cos(currentAngle) * maxItemRadiusX, -Math.Sin(currentAngle) * maxItemRadiusY);
                Point childCenter = new Point(finalSize.Width / 2 + childCenterOffset.X - (nextItem.DesiredSize.Width / 2),
                                              finalSize.Height / 2 + childCenterOffset.Y - (nextItem.DesiredSize.Height / 2));
                nextItem.Arrange(new Rect(childCenter.X, childCenter.Y, nextItem.DesiredSize.Width, nextItem.DesiredSize.Height));

                // increment theta to next angle
                currentAngle += angleStep;
            }

            return finalSize;
        }

    }
}
