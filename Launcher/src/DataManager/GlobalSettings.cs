/*
 * Holds launcher-wide settings in one shared instance that is created on first use: password
 * bytes, logo and background paths, an idle timer value, the current language and the list of
 * languages offered. Setting CurrentLanguage through the property also switches the
 * ResourceManagerService locale and raises change notification. The static SetCurrentLanguage only
 * stores the value and does neither. The language field is static, so every reader sees the same
 * value. ApplicationModel and CategoryModel read CurrentLanguage to choose which dictionary entry
 * their Name and Description return.
 */
using Norbezo.Localization;
using Norbezo.Models;
using Norbezo.ViewModels;
using System.Collections.ObjectModel;

namespace Launcher.DataManager
{
    public class GlobalSettings : BaseViewModel
    {
        private static GlobalSettings _globalSettingsInstance;

        /// <summary>
        /// Unlike the path and timer properties, the setter raises no change notification.
        /// </summary>
        public byte[] Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string LogoPath
        {
            get { return this._logoPath; }
            set
            {
                this._logoPath = value;
                OnPropertyChanged("LogoPath");
            }
        }

        public string BackgroundPath
        {
            get { return this._backgroundPath; }
            set
            {
                this._backgroundPath = value;
                OnPropertyChanged("BackgroundPath");
            }
        }

        public int IdleTimer
        {
            get { return this._idleTimer; }
            set
            {
                this._idleTimer = value;
                OnPropertyChanged("IdleTimer");
            }
        }

        private static ELanguage _currentLanguage;

        public ELanguage CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                _currentLanguage = value;
                // The locale key is the enum member's name in lower case, so a member named Xy is
                // passed as "xy".
                ResourceManagerService.ChangeLocale(value.ToString().ToLower());
                OnPropertyChanged("CurrentLanguage");
            }
        }

        private ObservableCollection<ELanguage> _availableLanguages;

        public ObservableCollection<ELanguage> AvailableLanguages
        {
            get { return _availableLanguages; }
            set { _availableLanguages = value; }
        }

        private byte[] _password;
        private string _logoPath;
        private int _idleTimer;
        private string _backgroundPath;

        /// <summary>
        /// The private constructor makes this getter the only way to obtain an instance; later
        /// reads return the same object.
        /// </summary>
        public static GlobalSettings Instance
        {
            get
            {
                if (_globalSettingsInstance == null)
                {
                    _globalSettingsInstance = new GlobalSettings();
                }
                return _globalSettingsInstance;
            }
        }

        private GlobalSettings()
        {
            // The list starts empty, so loops over it, such as the language checks in CanSave, do
            // nothing until it is filled.
            _availableLanguages = new ObservableCollection<ELanguage>();
        }

        /// <summary>
        /// Sets the shared language without changing the locale or notifying bindings.
        /// </summary>
        public static void SetCurrentLanguage(ELanguage value)
        {
            _currentLanguage = value;
        }
    }
}
