/*
 * Button control whose caption comes from the ButtonLabel dependency property, so its XAML and
 * parent markup can bind or style it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for GenericButtonControl.xaml
    /// </summary>
    public partial class GenericButtonControl : UserControl
    {
        public GenericButtonControl()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs. The
        /// name string must match the CLR wrapper below.
        /// </summary>
        public static readonly DependencyProperty ButtonLabelProperty = DependencyProperty.Register("ButtonLabel"
                                                                                        , typeof(string)
                                                                                        , typeof(GenericButtonControl));
        #endregion

        #region Properties

        public string ButtonLabel
        {
            // The wrapper only forwards to GetValue and SetValue. Bindings set the dependency
            // property directly, so logic added here would be skipped.
            get { return (string)GetValue(ButtonLabelProperty); }
            set { SetValue(ButtonLabelProperty, value); }
        }
        #endregion

    }
}
