/*
 * Shows a language flag button and reflects its view model's pressed state as a visual state.
 * Whenever the data context changes, it unsubscribes from the old view model's PropertyChanged,
 * subscribes to the new one and reapplies the state. After that, each ButtonState change reapplies
 * it on the UI thread.
 */
using System.ComponentModel;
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
        /// A dependency property, so XAML can set or bind it; it defaults to ELanguage's default
        /// value.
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

        public FlagButtonViewModel ViewModel {
            get { return DataContext as FlagButtonViewModel; }
            set {
                DataContext = value;
            }
        }

        public FlagBtnControl() {
            this.InitializeComponent();
            // Detaching from the old view model stops a replaced view model from still driving
            // this control.
            DataContextChanged += (sender, e) => {
                if (e.OldValue is FlagButtonViewModel oldViewModel)
                    oldViewModel.PropertyChanged -= OnViewModelPropertyChanged;
                if (ViewModel != null)
                    ViewModel.PropertyChanged += OnViewModelPropertyChanged;
                // Runs at once so a new view model's current state shows without waiting for a
                // change event; a null context shows unselected.
                UpdateSelectionState();
            };
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // The settings' save changes the language, and so the pressed flag, on a worker thread.
            if (e.PropertyName == "ButtonState")
                Dispatcher.BeginInvoke(new System.Action(UpdateSelectionState));
        }

        /// <summary>
        /// The pressed flag (ButtonState Click) shows the FlagBtnSelected state; any other state
        /// shows FlagBtnUnselected.
        /// </summary>
        private void UpdateSelectionState() {
            var selected = ViewModel != null && ViewModel.ButtonState == EButtonState.Click;
            // The states are looked up on LayoutRoot, so they must be declared there; passing true
            // lets any defined transitions animate.
            VisualStateManager.GoToElementState(LayoutRoot, selected ? "FlagBtnSelected" : "FlagBtnUnselected", true);
        }
    }
}
