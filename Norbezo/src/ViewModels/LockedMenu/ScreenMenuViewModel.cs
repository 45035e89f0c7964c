/*
 * Holds the state of a locked screen menu: flags for the menu, the password entry and the
 * background lock, an error message, the entered password as a SecureString, and the current
 * MenuViewModel. The constructor creates both commands, and the back command shows the menu by
 * setting MenuVisibility. Each setter raises change notification on every assignment, even when
 * the value is unchanged.
 */
using System;
using System.Security;
using System.Windows.Input;
using Norbezo.Extensions;
using Microsoft.Practices.Prism.Commands;

namespace Norbezo.ViewModels.LockedMenu
{
    public class ScreenMenuViewModel : BaseViewModel
    {
        #region Private

        MenuViewModel _currentMenuViewModel;
        bool _menuVisibility;
        string _errorMsg;
        bool _lockBackground;
        bool _passwordVisible;
        SecureString _password;

        #endregion

        #region Events

        public event EventHandler ResetPassword;
        #endregion

        #region Props

        public ICommand OnBackButtonCommand { get; set; }

        /// <summary>
        /// Backed by a field with change notification, so a command assigned later still reaches
        /// controls already bound to the previous one.
        /// </summary>
        public ICommand ValidatePasswordCommand
        {
            get { return _validatePasswordCommand; }
            set
            {
                _validatePasswordCommand = value;
                OnPropertyChanged("ValidatePasswordCommand");
            }
        }

        private ICommand _validatePasswordCommand;

        public bool PasswordVisible
        {
            get { return _passwordVisible; }
            set
            {
                _passwordVisible = value;
                OnPropertyChanged("PasswordVisible");
            }
        }

        public bool LockBackground
        {
            get { return _lockBackground; }
            set
            {
                _lockBackground = value;
                OnPropertyChanged("LockBackground");
            }
        }

        public string ErrorMsg
        {
            get { return _errorMsg; }
            set
            {
                _errorMsg = value;
                OnPropertyChanged("ErrorMsg");
            }
        }

        /// <summary>
        /// Stores the SecureString reference exactly as given; the setter neither copies nor
        /// disposes the previous instance.
        /// </summary>
        public SecureString PasswordSecureString
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("PasswordSecureString");
            }
        }

        public bool MenuVisibility
        {
            get
            {
                return _menuVisibility;
            }
            set
            {
                _menuVisibility = value;
                OnPropertyChanged("MenuVisibility");
            }
        }

        public MenuViewModel CurrentMenuViewModel
        {
            get
            {
                return _currentMenuViewModel;
            }
            set
            {
                _currentMenuViewModel = value;
                OnPropertyChanged("CurrentMenuViewModel");
            }
        }




        #endregion

        /// <summary>
        /// ValidatePasswordCommand is assigned through its property, so its notification fires
        /// here, while OnBackButtonCommand is an auto-property that raises none.
        /// </summary>
        public ScreenMenuViewModel()
        {
            OnBackButtonCommand = new DelegateCommand(OnButtonExecute);
            ValidatePasswordCommand = new DelegateCommand(OnPwdValidate);
        }

        private void HidePasswordMode()
        {
            LockBackground = false;
            PasswordVisible = false;
            if (ResetPassword != null)
                ResetPassword(this, new EventArgs());
        }

        void OnPwdValidate()
        {
            PasswordSecureString.ToByteArray();
        }

        /// <summary>
        /// Only ever sets the flag to true; nothing in this class sets it back to false.
        /// </summary>
        void OnButtonExecute()
        {
            MenuVisibility = true;
        }
    }
}
