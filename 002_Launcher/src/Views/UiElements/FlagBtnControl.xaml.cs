using System.Windows;
using System.Windows.Controls;
using Launcher.ViewModels.UiElements.Buttons;
using Norbezo.Models;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Interaction logic for FlagBtnControl.xaml
    /// </summary>
    public partial class FlagBtnControl : UserControl {
        /// <summary>
        /// Defaults to the enum's zero value until a language is set.
        /// </summary>
        public static readonly DependencyProperty LanguageFlagProperty = DependencyProperty.Register(
           "LanguageFlag", typeof(ELanguage), typeof(FlagBtnControl),
           new PropertyMetadata(default(ELanguage)));

        public ELanguage LanguageFlag {
            get {
                return (ELanguage)GetValue(LanguageFlagProperty);
            }
            set {
                SetValue(LanguageFlagProperty, value);
            }
        }

        /// <summary>
        /// Returns null when DataContext holds anything other than a FlagButtonViewModel; the
        /// setter replaces DataContext, which the child elements inherit.
        /// </summary>
        public FlagButtonViewModel ViewModel {
            get { return DataContext as FlagButtonViewModel; }
            set {
                DataContext = value;
            }
        }

        public FlagBtnControl() {
            this.InitializeComponent();
        }
    }
}
