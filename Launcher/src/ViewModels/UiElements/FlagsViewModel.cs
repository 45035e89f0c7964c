/*
 * Keeps three flag buttons so that touching one resets all three to Default and then marks the
 * touched one as Click, leaving a single selected flag.
 */
using System;
using Norbezo.ViewModels;
using Launcher.ViewModels.UiElements.Buttons;

namespace Launcher.ViewModels.UiElements
{
    public class FlagsViewModel : BaseViewModel
    {
        public FlagsViewModel()
        {
            FrButton = new FlagButtonViewModel();
            EsButton = new FlagButtonViewModel();
            GbButton = new FlagButtonViewModel();

            // One handler serves all three buttons and tells them apart by sender.
            FrButton.TouchEvent += OnFlagTouched;
            EsButton.TouchEvent += OnFlagTouched;
            GbButton.TouchEvent += OnFlagTouched;
        }

        private void OnFlagTouched(object sender, EventArgs e)
        {
            // The reset comes first so that the sender's Click state set next is not overwritten.
            FrButton.ButtonState = EsButton.ButtonState = GbButton.ButtonState = Norbezo.Models.EButtonState.Default;
            (sender as FlagButtonViewModel).ButtonState = Norbezo.Models.EButtonState.Click;
        }

        #region SETTERS


        public FlagButtonViewModel FrButton { get; set; }

        public FlagButtonViewModel EsButton { get; set; }
        
        public FlagButtonViewModel GbButton { get; set; }


        #endregion
    }
}
