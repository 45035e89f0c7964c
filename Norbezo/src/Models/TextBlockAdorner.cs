/*
 * Draws a styled text label over an element in its adorner layer. The single TextBlock is the only
 * visual child, and measure and arrange both size it to the adorned element's size as read at
 * construction.
 */
namespace Norbezo.Models
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;

    public class TextBlockAdorner : Adorner
    {
        private readonly TextBlock _adornerTextBlock;

        private readonly Size _sourceSize;

        public TextBlockAdorner(UIElement adornedElement, string label, Style labelStyle)
            : base(adornedElement)
        {
            _adornerTextBlock = new TextBlock { Style = labelStyle, Text = label };
            // RenderSize is read once here, so the label does not follow later resizes of the
            // adorned element.
            _sourceSize = adornedElement.RenderSize;
            AddVisualChild(_adornerTextBlock);
        }

        protected override int VisualChildrenCount => 1;

        protected override Size MeasureOverride(Size constraint)
        {
            _adornerTextBlock.Measure(_sourceSize);
            return constraint;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _adornerTextBlock.Arrange(new Rect(_sourceSize));
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            return _adornerTextBlock;
        }
    }
}
