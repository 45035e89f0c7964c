/*
 * Replaces the stock ListBoxItem template with a bare ContentPresenter, so each item shows only
 * its content, with no border, background or selection highlight. Alignment and pixel snapping
 * still follow each item's own properties through template bindings.
 */
namespace Norbezo.UiElements.DataLists
{
    using System.Windows;
    using System.Windows.Controls;
    
    public class ItemsList : ListBox
    {
        public ItemsList()
        {
            var style = new Style(typeof (ListBoxItem));
            var templateVisual = new FrameworkElementFactory(typeof (ContentPresenter));
            templateVisual.SetValue(
                HorizontalAlignmentProperty,
                new TemplateBindingExtension(HorizontalContentAlignmentProperty));
            templateVisual.SetValue(
                VerticalAlignmentProperty,
                new TemplateBindingExtension(VerticalContentAlignmentProperty));
            templateVisual.SetValue(
                SnapsToDevicePixelsProperty,
                new TemplateBindingExtension(SnapsToDevicePixelsProperty));
            style.Setters.Add(
                new Setter { Property = TemplateProperty, Value = new ControlTemplate(typeof (ListBoxItem)) { VisualTree = templateVisual } });
            // A style assigned later replaces this whole container template.
            ItemContainerStyle = style;
        }


    }
}
