/*
 * Describes one launchable application: per-language names and descriptions, picture and
 * executable paths, order, folder and several flags. Name and Description read and write the
 * dictionary entry for the language in GlobalSettings, and return null when that language has no
 * entry. Initialize subscribes to locale changes so those properties raise notifications again,
 * and Dispose removes the handler. The handler stays registered until Dispose runs. The indexer
 * implements IDataErrorInfo: for each bound property name it returns a resource message when the
 * value is invalid, or null when it is valid.
 */
using Norbezo.Localization;
using Norbezo.Models;
using Launcher.DataManager;
using Launcher.Properties;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace Launcher.Models
{
    public class ApplicationModel : BaseModel, IDataErrorInfo
    {
        #region Constructors
        /// <summary>
        /// Both dictionaries exist from construction, so Name and Description can look up keys
        /// without a null check.
        /// </summary>
        public ApplicationModel()
        {
            _localizedDescription = new Dictionary<ELanguage, string>();
            _localizedName = new Dictionary<ELanguage, string>();
        }
        #endregion


        #region Fields
        private Dictionary<ELanguage, string> _localizedDescription;
        private Dictionary<ELanguage, string> _localizedName;
        private int _order;
        private string _nameFolder;
        private string _pictureLinePath;
        private string _pictureGridPath;
        private string _appPath;
        private string _productName;
        private bool _isClosable;
        private bool _isOmnitapps;
        private string _omnitappsConfigurationName;
        private bool _isBellabex;
        #endregion

        #region Properties

        public Dictionary<ELanguage, string> LocalizedDescription
        {
            get { return this._localizedDescription; }
            set
            {
                this._localizedDescription = value;
                OnPropertyChanged("LocalizedDescription");
            }
        }

        public Dictionary<ELanguage, string> LocalizedName
        {
            get { return this._localizedName; }
            set
            {
                this._localizedName = value;
                OnPropertyChanged("LocalizedName");
            }
        }

        /// <summary>
        /// Order and NameFolder raise no change notification, unlike the other properties.
        /// </summary>
        public int Order
        {
            get { return this._order; }
            set { this._order = value; }
        }

        public string NameFolder
        {
            get { return this._nameFolder; }
            set { this._nameFolder = value; }
        }

        public string PictureLinePath
        {
            get { return this._pictureLinePath; }
            set
            {
                this._pictureLinePath = value;
                OnPropertyChanged("PictureLinePath");
            }
        }

        public string PictureGridPath
        {
            get { return this._pictureGridPath; }
            set
            {
                this._pictureGridPath = value;
                OnPropertyChanged("PictureGridPath");
            }
        }

        public string AppPath
        {
            get { return this._appPath; }
            set
            {
                this._appPath = value;
                OnPropertyChanged("AppPath");
            }
        }

        public string ProductName
        {
            get { return this._productName; }
            set
            {
                this._productName = value;
                OnPropertyChanged("ProductName");
            }
        }

        public bool IsClosable
        {
            get { return this._isClosable; }
            set
            {
                this._isClosable = value;
                OnPropertyChanged("IsClosable");
            }
        }

        public bool IsOmnitapps
        {
            get { return this._isOmnitapps; }
            set
            {
                this._isOmnitapps = value;
                OnPropertyChanged("IsOmnitapps");
            }
        }

        public string OmnitappsConfigurationName
        {
            get { return this._omnitappsConfigurationName; }
            set
            {
                this._omnitappsConfigurationName = value;
                OnPropertyChanged("OmnitappsConfigurationName");
            }
        }

        public bool IsBellabex
        {
            get { return this._isBellabex; }
            set
            {
                _isBellabex = value;
                OnPropertyChanged("IsBellabex");
            }
        }
        
        /* Not Mapped */
        public string Description
        {
            get
            {                
                // ContainsKey guards the lookup, so a missing language yields null instead of
                // KeyNotFoundException. For example, with only one language filled in, switching
                // to another makes Description null, and the validator then reports
                // AppDataVal_Descr.
                return LocalizedDescription.ContainsKey(GlobalSettings.Instance.CurrentLanguage) ? LocalizedDescription[GlobalSettings.Instance.CurrentLanguage] : null;
            }
            set
            {
                // Adds or overwrites only the current language's entry; other languages keep their
                // text.
                LocalizedDescription[GlobalSettings.Instance.CurrentLanguage] = value;
                OnPropertyChanged("Description");
            }
        }

        /* Not Mapped */
        public string Name
        {
            get
            {
                return LocalizedName.ContainsKey(GlobalSettings.Instance.CurrentLanguage) ? LocalizedName[GlobalSettings.Instance.CurrentLanguage] : null;
            }
            set
            {
                LocalizedName[GlobalSettings.Instance.CurrentLanguage] = value;
                OnPropertyChanged("Name");
            }
        }
        #endregion

        private void InitializeLocalization()
        {
        }

        /// <summary>
        /// Each self-assignment runs the property's setter, whose visible effect is
        /// OnPropertyChanged, so bindings re-read the values for the new locale. If the new
        /// language has no entry, Description = Description stores a null entry for it. ContainsKey
        /// is then true while the value stays null.
        /// </summary>
        private void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
        {
            // Update resources if needed
            Description = Description;
            Name = Name;
            PictureLinePath = PictureLinePath;
            AppPath = AppPath;
        }

        /// <summary>
        /// Calling this twice registers the handler twice; ApplicationViewModel.Initialize guards
        /// against that with its own flag.
        /// </summary>
        public void Initialize()
        {
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        public void Dispose()
        {
            ResourceManagerService.LocaleChanged -= OnLocaleChanged;
        }

        /// <summary>
        /// Bindings call this with a property name. Null means valid, and any name not listed here
        /// is always valid.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;

                switch (columnName)
                {
                    case "Description":
                        if (string.IsNullOrEmpty(Description))
                            result = Resources.AppDataVal_Descr;
                        break;
                    case "Name":
                        if (string.IsNullOrEmpty(Name))
                            result = Resources.AppDataVal_Name;
                        break;
                    case "PictureLinePath":
                        {
                            // Empty yields AppDataVal_Pic. A non-empty path with no file on disk
                            // yields AppDataVal_Pic2. The backing field is read directly.
                            if (string.IsNullOrEmpty(_pictureLinePath))
                            {
                                result = Resources.AppDataVal_Pic;
                            }
                            else

                                if (!File.Exists(_pictureLinePath))
                            {
                                result = Resources.AppDataVal_Pic2;
                            }
                        }
                        break;
                    case "AppPath":
                        {
                            // Empty yields AppDataVal_Path. Otherwise
                            // DataWrapper.IsAppPathAvailable decides whether AppDataVal_Path2 is
                            // returned.
                            if (string.IsNullOrEmpty(_appPath))
                            {
                                result = Resources.AppDataVal_Path;
                            }
                            else if (!DataWrapper.IsAppPathAvailable(_appPath))
                            {
                                result = Resources.AppDataVal_Path2;
                            }
                        }
                        break;
                    default:
                        break;
                }
                return result;
            }

        }

        /// <summary>
        /// Null means no object-level error; all validation is per property in the indexer.
        /// </summary>
        public string Error { get { return null; } }
    }
}
