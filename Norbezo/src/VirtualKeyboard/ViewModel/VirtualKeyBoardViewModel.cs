using System;
using System.Windows.Controls;
using System.Windows.Input;
using Norbezo.ViewModels;
using Microsoft.Practices.Prism.Commands;

namespace Norbezo.VirtualKeyboard.ViewModel
{
    /// <summary>
    /// On-screen keyboard: its keys type into the focused TextBox or PasswordBox. The keys must
    /// not take focus, so the field keeps it while they are touched.
    /// </summary>
    public class VirtualKeyBoardViewModel : BaseViewModel
    {
        private bool _isShifted;

        public event Action EscapePressed;

        /// <summary>
        /// Parameter: the text of the key, typed in upper case while IsShifted.
        /// </summary>
        public ICommand KeyCommand { get; set; }
        public ICommand BackspaceCommand { get; set; }
        public ICommand ShiftCommand { get; set; }
        public ICommand EscapeCommand { get; set; }

        public bool IsShifted
        {
            get { return _isShifted; }
            set
            {
                _isShifted = value;
                OnPropertyChanged("IsShifted");
            }
        }

        public VirtualKeyBoardViewModel()
        {
            KeyCommand = new DelegateCommand<object>(OnKey);
            BackspaceCommand = new DelegateCommand(OnBackspace);
            ShiftCommand = new DelegateCommand(() => IsShifted = !IsShifted);
            EscapeCommand = new DelegateCommand(OnEscape);
        }

        private void OnKey(object key)
        {
            var text = IsShifted ? ((string)key).ToUpper() : (string)key;

            var textBox = Keyboard.FocusedElement as TextBox;
            if (textBox != null)
            {
                var start = textBox.SelectionStart;
                textBox.SelectedText = text;
                textBox.Select(start + text.Length, 0);
                return;
            }

            var passwordBox = Keyboard.FocusedElement as PasswordBox;
            if (passwordBox != null)
                passwordBox.Password += text;
        }

        private void OnBackspace()
        {
            var textBox = Keyboard.FocusedElement as TextBox;
            if (textBox != null)
            {
                // Without a selection, the character before the caret is selected and removed.
                if (textBox.SelectionLength == 0 && textBox.SelectionStart > 0)
                    textBox.Select(textBox.SelectionStart - 1, 1);
                textBox.SelectedText = string.Empty;
                return;
            }

            var passwordBox = Keyboard.FocusedElement as PasswordBox;
            if (passwordBox != null && passwordBox.Password.Length > 0)
                passwordBox.Password = passwordBox.Password.Substring(0, passwordBox.Password.Length - 1);
        }

        /// <summary>
        /// The field loses the keyboard focus too, so touching it again brings the keyboard back.
        /// </summary>
        private void OnEscape()
        {
            Keyboard.ClearFocus();
            if (EscapePressed != null)
                EscapePressed();
        }
    }
}
