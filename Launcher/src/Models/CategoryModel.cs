/*
 * Describes one category: its directory, flag, order, id and names per language. Name maps to the
 * entry for the language in GlobalSettings and is null when that entry is missing. Initialize and
 * Dispose add and remove a locale-change handler that raises the Name notification again. The
 * indexer validates Name and treats every other column as valid.
 */
using Norbezo.Localization;
using Norbezo.Models;
using Launcher.DataManager;
using Launcher.Properties;
using System.Collections.Generic;
using System.ComponentModel;

namespace Launcher.Models
{
    public class CategoryModel : BaseModel, IDataErrorInfo
    {
        #region Constructors
        public CategoryModel()
        {
            _localizedName = new Dictionary<ELanguage, string>();
        }
        #endregion

        #region Fields
        private string _directory;
        private bool _isBellabex;
        private int _order;
        private string _categoryId;
        private Dictionary<ELanguage, string> _localizedName;
        #endregion

        #region Properties

        public string Directory
        {
            get { return this._directory; }
            set
            {
                this._directory = value;
                OnPropertyChanged("Directory");
            }
        }

        public bool IsBellabex
        {
            get { return this._isBellabex; }
            set
            {
                this._isBellabex = value;
                OnPropertyChanged("IsBellabex");
            }
        }

        /// <summary>
        /// Order and CategoryId raise no change notification when set.
        /// </summary>
        public int Order
        {
            get { return this._order; }
            set { this._order = value; }
        }

        public string CategoryId
        {
            get { return this._categoryId; }
            set
            {
                this._categoryId = value;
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

        /* Not Mapped */
        public string Name
        {
            get
            {
                // Returns null rather than throwing when the current language has no entry.
                return LocalizedName.ContainsKey(GlobalSettings.Instance.CurrentLanguage) ? LocalizedName[GlobalSettings.Instance.CurrentLanguage] : null;
            }
            set
            {
                // Writes only the current language's entry, adding it if absent.
                LocalizedName[GlobalSettings.Instance.CurrentLanguage] = value;
                OnPropertyChanged("Name");
            }
        }
        #endregion

        private void OnLocaleChanged(object sender, Norbezo.Localization.LocaleChangedEventArgs e)
        {
            // Re-running the setter notifies bindings of the new locale's Name. A missing entry is
            // stored as null at this point.
            Name = Name;
        }

        public void Initialize()
        {
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        public void Dispose()
        {
            ResourceManagerService.LocaleChanged -= OnLocaleChanged;
        }

        /* Binding */
        public string this[string columnName]
        {
            get
            {
                string result = null;

                // Only Name is checked. A null or empty name for the current language returns
                // CatDataVal_Name, and every other column name returns null.
                if (columnName == "Name" && string.IsNullOrEmpty(Name))
                {
                    result = Resources.CatDataVal_Name;
                }

                return result;
            }
        }

        public string Error { get { return null; } }
    }
}
