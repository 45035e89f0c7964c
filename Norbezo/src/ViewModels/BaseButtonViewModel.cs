/*
 * View model base for touch buttons. TouchCommand, created in the constructor, raises TouchEvent
 * with this view model as sender and empty args. ButtonState notifies bindings on every set, even
 * when the value is unchanged.
 */
using System;
using System.Windows.Input;
using Norbezo.Models;
using Microsoft.Practices.Prism.Commands;

namespace Norbezo.ViewModels
{
    /// <summary>
    /// Base of a touch button: its visual state, and a command that raises TouchEvent.
    /// </summary>
    public class BaseButtonViewModel : BaseViewModel
    {
        private EButtonState _buttonState = EButtonState.Default;

        public event EventHandler TouchEvent;

        public ICommand TouchCommand { get; set; }

        public EButtonState ButtonState
        {
            get { return _buttonState; }
            set
            {
                _buttonState = value;
                OnPropertyChanged("ButtonState");
            }
        }

        public BaseButtonViewModel()
        {
            TouchCommand = new DelegateCommand(OnTouch);
        }

        private void OnTouch()
        {
            // With no subscriber a touch does nothing; the state is never changed here.
            if (TouchEvent != null)
                TouchEvent(this, new EventArgs());
        }
    }
}
