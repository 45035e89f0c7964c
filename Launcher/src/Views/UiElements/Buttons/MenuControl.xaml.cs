/*
 * Menu entry control that exposes a text label and a StreamGeometry icon shape as dependency
 * properties for its XAML to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for MenuControl.xaml
    /// </summary>
    public partial class MenuControl : UserControl
    {
        public MenuControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered on MenuControl separately from GenericButtonControl's ButtonLabel, so the two
        /// are independent. No metadata is given, so the default is null.
        /// </summary>
        public static readonly DependencyProperty ButtonLabelProperty = DependencyProperty.Register("ButtonLabel"
                                                                                        , typeof(string)
                                                                                        , typeof(MenuControl));

        public string ButtonLabel
        {
            get { return (string)GetValue(ButtonLabelProperty); }
            set { SetValue(ButtonLabelProperty, value); }
        }

        /// <summary>
        /// The registered type is StreamGeometry, so other Geometry subclasses such as PathGeometry
        /// are rejected when assigned.
        /// </summary>
        public static readonly DependencyProperty IconDataProperty = DependencyProperty.Register("IconData"
                                                                                                , typeof(StreamGeometry)
                                                                                                , typeof(MenuControl));

        /// <summary>
        /// The accessors only forward to the dependency property; bindings bypass them, so extra
        /// code here would not run.
        /// </summary>
        public StreamGeometry IconData
        {
            get { return (StreamGeometry)GetValue(IconDataProperty); }
            set { SetValue(IconDataProperty, value); }
        }
    }
}
