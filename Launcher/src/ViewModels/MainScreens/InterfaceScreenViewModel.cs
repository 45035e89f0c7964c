/*
 * Backs the interface settings screen: it edits the logo and background image paths, toggles which
 * languages are available, and changes the launcher password. GetData copies current values out of
 * GlobalSettings.Instance, and Save writes only the logo and background paths back, so edits to
 * those stay in the view model until Save runs. A password change goes through OnValidatePassword,
 * which briefly turns on the IDataErrorInfo indexer, checks the three SecureString fields with
 * CheckSave, stores the new password on success and reports the outcome through a PopupEvent. The
 * screen title follows locale changes through a static ResourceManagerService subscription made in
 * the constructor.
 */
using Norbezo.Localization;
using Norbezo.Models;
using Norbezo.Utils;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Launcher.Properties;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Norbezo.Extensions;

namespace Launcher.ViewModels.MainScreens
{
    public class InterfaceScreenViewModel : Norbezo.ViewModels.BaseViewModel, IDataErrorInfo, IRegion
    {
        /// <summary>
        /// Password fields are SecureString and are compared by turning them into byte arrays with
        /// ToByteArray; all three are reset to empty SecureStrings after a successful change.
        /// </summary>
        private SecureString _oldPass;
        public SecureString OldPass
        {
            get
            {
                return _oldPass;
            }
            set
            {
                _oldPass = value;
                OnPropertyChanged("OldPass");
            }
        }

        private SecureString _newPass;
        public SecureString NewPass
        {
            get
            {
                return _newPass;
            }
            set
            {
                _newPass = value;
                OnPropertyChanged("NewPass");
            }
        }

        private SecureString _confPass;
        public SecureString ConfPass
        {
            get
            {
                return _confPass;
            }
            set
            {
                _confPass = value;
                OnPropertyChanged("ConfPass");
            }
        }

        private string _logoPath;
        public string LogoPath
        {
            get
            {
                return _logoPath;
            }
            set
            {
                _logoPath = value;
                OnPropertyChanged("LogoPath");
            }
        }

        private string _backgroundPath;

        public string BackgroundPath
        {
            get
            {
                return _backgroundPath;
            }
            set
            {
                _backgroundPath = value;
                OnPropertyChanged("BackgroundPath");
            }
        }

        public ICommand ValidatePasswordCommand { get; set; }
        public ICommand SelectLogoCommand { get; set; }
        public ICommand LanguageTouchedCommand { get; set; }
        public ICommand DeleteBackgroundCommand { get; set; }

        /// <summary>
        /// Raised only after a password change passes CheckSave, once the new bytes are stored and
        /// the three fields have been emptied.
        /// </summary>
        public event EventHandler ResetPassword;

        /// <summary>
        /// Filled from the current language in GetData; Save does not write it back.
        /// </summary>
        private ELanguage _defaultLanguage;
        public ELanguage DefaultLanguage
        {
            get
            {
                return _defaultLanguage;
            }
            set
            {
                _defaultLanguage = value;
                OnPropertyChanged("DefaultLanguage");
            }
        }

        /// <summary>
        /// Gate for the IDataErrorInfo indexer: while false, every column returns null.
        /// OnValidatePassword sets it true only around the three change notifications it raises.
        /// </summary>
        public bool AskForValidation;
        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public InterfaceScreenViewModel()
        {
            // Uppercased localized title; OnLocaleChanged recomputes it the same way so the
            // heading follows the active locale.
            Name = Resources.Settings_Interface.ToUpper();

            ValidatePasswordCommand = new DelegateCommand(OnValidatePassword);
            SelectLogoCommand = new DelegateCommand<object>(OnSelectLogo);
            LanguageTouchedCommand = new DelegateCommand<object>(OnLanguageTouched);
            DeleteBackgroundCommand = new DelegateCommand(OnDeleteBackground);

            // Subscribed to a static event, so the title is refreshed whenever the locale changes
            // while this instance exists.
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnDeleteBackground()
        {
            // Clears only the view model copy; GlobalSettings keeps the previous background until
            // Save is called.
            BackgroundPath = null;
        }

        private void OnLanguageTouched(object obj)
        {
            // Unboxing cast, so obj must be a boxed ELanguage or the cast throws. Each call
            // toggles membership, and the Contains check keeps the list free of duplicates.
            var language = (ELanguage)obj;
            if (GlobalSettings.Instance.AvailableLanguages.Contains(language))
            {
                GlobalSettings.Instance.AvailableLanguages.Remove(language);
                // Removing the active language moves the current language to the first one still
                // available, or to EN if none remain; for example available [EN, FR] with current
                // FR becomes [EN] with current EN.
                if (language == GlobalSettings.Instance.CurrentLanguage)
                {
                    GlobalSettings.Instance.CurrentLanguage = (GlobalSettings.Instance.AvailableLanguages.Count > 0) ? GlobalSettings.Instance.AvailableLanguages[0] : Norbezo.Models.ELanguage.EN;
                }
            }
            else
            {
                GlobalSettings.Instance.AvailableLanguages.Add(language);
            }
        }

        #region Event Handling

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Resources.Settings_Interface.ToUpper();
        }
        #endregion

        public void Save()
        {
            // Only the two image paths are persisted here; language toggles go straight to
            // GlobalSettings in OnLanguageTouched, and the password is stored in
            // OnValidatePassword.
            GlobalSettings.Instance.LogoPath = LogoPath;
            GlobalSettings.Instance.BackgroundPath = BackgroundPath;
        }

        public void GetData()
        {
            LogoPath = GlobalSettings.Instance.LogoPath;
            BackgroundPath = GlobalSettings.Instance.BackgroundPath;
            DefaultLanguage = GlobalSettings.Instance.CurrentLanguage;
        }

        private void OnSelectLogo(object o)
        {
            // The command parameter selects the target, "Logo" or "Background"; any other value,
            // or a cancelled dialog, leaves both paths unchanged.
            var type = o as string;
            var dlg = new OpenFileDialog();
            dlg.DefaultExt = ".jpg";
            dlg.Filter = "Image files (*.jpg,*.jpeg,*.png,*.bmp)|*.jpg;*.jpeg;*.png;*.bmp|All files (*.*)|*.*";
            var result = dlg.ShowDialog();

            if (result == true)
            {
                if (type == "Logo")
                {
                    LogoPath = dlg.FileName;
                }
                if (type == "Background")
                {
                    BackgroundPath = dlg.FileName;
                }
            }

            // Focus is cleared asynchronously at Render priority, so it runs after the dialog has
            // closed and control has returned to the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
        }

        private void OnValidatePassword()
        {
            // The three notifications below let listeners re-read the indexer while validation is
            // on; switching it off afterwards means later reads report no errors.
            AskForValidation = true;

            //To make sure the fields will not be null
            Application.Current.Dispatcher.Invoke(new Action(Keyboard.ClearFocus));

            OnPropertyChanged("OldPass");
            OnPropertyChanged("NewPass");
            OnPropertyChanged("ConfPass");

            AskForValidation = false;

            string error;

            // Failure brush by default, replaced by a second brush together with the success
            // message when CheckSave passes; on failure, error keeps CheckSave's message.
            var background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFff8f6c"));
            if (CheckSave(out error))
            {
                // The confirmation bytes become the new password; CheckSave has already shown they
                // equal NewPass.
                GlobalSettings.Instance.Password = ConfPass.ToByteArray();
                OldPass = "".ToSecureString();
                NewPass = "".ToSecureString();
                ConfPass = "".ToSecureString();

                if (ResetPassword != null)
                    ResetPassword(this, new EventArgs());

                background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF8bc24c"));
                error = Resources.Save_Success;
            }

            // One popup is published in every case, with ActiveTime 5 and either the failure
            // message or Save_Success.
            App.EventAggregator.GetEvent<PopupEvent>().Publish(new PopupEventArgs()
            {
                Message = error,
                Background = background,
                ActiveTime = 5
            });
        }
        /// <summary>
        /// Checks in a fixed order and stops at the first failure: any empty field, then OldPass
        /// against the stored password bytes, then NewPass against ConfPass. errorMsg stays empty
        /// only when it returns true.
        /// </summary>
        private bool CheckSave(out string errorMsg)
        {
            errorMsg = string.Empty;

            if (OldPass.IsNullOrEmpty() || NewPass.IsNullOrEmpty() || ConfPass.IsNullOrEmpty())
            {
                errorMsg = Resources.Save_ErrorField;
                return false;
            }

            if (!PasswordHashing.SequenceEquals(OldPass.ToByteArray(), GlobalSettings.Instance.Password))
            {
                errorMsg = Resources.Save_ErrorOldPass;
                return false;
            }

            if (!PasswordHashing.SequenceEquals(NewPass.ToByteArray(), (ConfPass.ToByteArray())))
            {
                errorMsg = Resources.Save_ErrorConfPass;
                return false;
            }

            return true;
        }
        #region IDataErrorInfo
        /// <summary>
        /// Reports per-field errors only while AskForValidation is true. Later checks overwrite
        /// earlier ones, so when a field is both empty and fails its comparison, the comparison
        /// message is the one returned.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                switch (columnName)
                {
                    case "OldPass":
                        {
                            if (AskForValidation && _oldPass.IsNullOrEmpty())
                            {
                                result = Resources.PwdDataVal_OldPass;
                            }

                            if (AskForValidation && !PasswordHashing.SequenceEquals(OldPass.ToByteArray(), GlobalSettings.Instance.Password))
                            {
                                result = Resources.Save_ErrorOldPass;
                            }

                            break;
                        }
                    case "NewPass":
                        {
                            if (AskForValidation && _newPass.IsNullOrEmpty())
                            {
                                result = Resources.PwdDataVal_NewPass;
                            }

                            break;
                        }
                    case "ConfPass":
                        {
                            if (AskForValidation && _confPass.IsNullOrEmpty())
                            {
                                result = Resources.PwdDataVal_ConfPass;
                            }

                            if (AskForValidation && !PasswordHashing.SequenceEquals(NewPass.ToByteArray(), ConfPass.ToByteArray()))
                            {
                                result = Resources.PwdDataVal_ConfPass2;
                            }

                            break;
                        }
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// No object-level error; all validation is per field through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }
        #endregion
    }
}
