/*
 * Backs the program settings screen: a list of categories taken from DataWrapper, the current
 * category, and an editor view model that follows it. GetData loads and initializes the categories
 * and selects the first one; UnLoad unloads the editor and drops the list. Commands add categories
 * and programs up to the limits in DataWrapper.LauncherRights, toggle name editing, and delete a
 * whole category. Each assignment to CurrentCategory also sets the editor's SelectedCategory,
 * which keeps the two in step.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Norbezo.Localization;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using Launcher.ViewModels.UiElements;
using Launcher.Views;
using Application = System.Windows.Application;

namespace Launcher.ViewModels.MainScreens
{
    public class ApplicationSettingViewModel : BaseViewModel, IRegion
    {
        #region Private Fields

        private string _newCategoryName;
        private bool _isNameEditable;
        private CategoryViewModel _currentCategory;

        private ApplicationEditorViewModel _editorViewModel;

        private ObservableCollection<CategoryViewModel> _categories;
        private string _name;

        #endregion Private Fields

        #region Properties

        #region UI Properties

        public string NewCategoryName
        {
            get { return _newCategoryName; }
            set
            {
                _newCategoryName = value;
                OnPropertyChanged("NewCategoryName");
            }
        }

        public bool IsNameEditable
        {
            get { return _isNameEditable; }
            set
            {
                _isNameEditable = value;
                OnPropertyChanged("IsNameEditable");
            }
        }

        public CategoryViewModel CurrentCategory
        {
            get { return _currentCategory; }
            set
            {
                // This setter dereferences EditorViewModel, so the editor must exist before the
                // first assignment; the constructor creates it.
                _currentCategory = value;
                EditorViewModel.SelectedCategory = value;
                OnPropertyChanged("CurrentCategory");

            }
        }

        public ApplicationEditorViewModel EditorViewModel
        {
            get { return _editorViewModel; }
            set
            {
                _editorViewModel = value;
                OnPropertyChanged("EditorViewModel");
            }
        }

        #endregion UI Properties

        public ObservableCollection<CategoryViewModel> Categories
        {
            get { return _categories; }
            set
            {
                _categories = value;
                OnPropertyChanged("Categories");
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        #endregion Properties

        #region Commands

        public ICommand AddCategoryCommand { get; set; }

        public ICommand EditNameCommand { get; set; }

        public ICommand AddApplicationCommand { get; set; }

        public ICommand DeleteAllCommand { get; set; }

        #endregion Commands

        #region Constructor

        /// <summary>
        /// Commands are created once here, and EditorViewModel is created before any code can set
        /// CurrentCategory.
        /// </summary>
        public ApplicationSettingViewModel()
        {
            AddCategoryCommand = new DelegateCommand(OnAddCategory);
            EditNameCommand = new DelegateCommand(OnEditName);
            AddApplicationCommand = new DelegateCommand(OnAddApplication);
            DeleteAllCommand = new DelegateCommand(OnDeleteAll);
            EditorViewModel = new ApplicationEditorViewModel();
            Name = Resources.Settings_Applications.ToUpper();
            // Subscribes to the static locale event so the title follows the language.
            ResourceManagerService.LocaleChanged += OnLocaleChanged;

        }

        #endregion Constructor

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Resources.Settings_Applications.ToUpper();
        }

        /// <summary>
        /// Deletes the current category with all its programs after confirmation; the view offers
        /// it only while a category is current.
        /// </summary>
        private void OnDeleteAll()
        {
            if (LauncherMessageBox.Show(string.Format(Resources.MessageBox_Categorie, CurrentCategory.Model.Name), Resources.MessageBox_Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // The loop always takes index 0 and ends only when the list is empty, so it
                // depends on each DeleteApplication call removing that program from
                // CurrentCategory.Applications.
                while (CurrentCategory.Applications.Count>0)
                {
                    var application = CurrentCategory.Applications[0];
                    DataWrapper.DeleteApplication(CurrentCategory, application);
                    application.Dispose();
                }
                // The editor's program is cleared before the category is removed.
                EditorViewModel.CurrentApplication = null;
                CurrentCategory.Applications.Clear();
                Categories.Remove(CurrentCategory);
                // After removal the first remaining category becomes current; with none left, both
                // CurrentCategory and the editor's SelectedCategory become null.
                if (Categories.Count > 0)
                {
                    CurrentCategory = Categories[0];

                }
                else CurrentCategory = null;
            }

        }



        private void OnAddApplication()
        {
            // Reads the limit from DataWrapper.LauncherRights, which is set only when a full
            // licence was applied. Without a current category (the last one was deleted) nothing
            // is added.
            if (CurrentCategory != null && CurrentCategory.Applications.Count < DataWrapper.LauncherRights.RightDetail.ProgramLimit)
            {
                ApplicationViewModel applicationViewModel = new ApplicationViewModel();
                // The folder name is a new GUID, so no two programs share a folder.
                applicationViewModel.Model.NameFolder = System.Guid.NewGuid().ToString("N");
                // The program is added to the list first and initialized afterwards.
                CurrentCategory.Applications.Add(applicationViewModel);
                applicationViewModel.Initialize();

            }

            // Keyboard focus is cleared at Render priority after the command returns, on every
            // call, including when nothing was added.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render
                , new System.Action(Keyboard.ClearFocus));
        }

        /// <summary>
        /// Returns at once if already unloaded, so a second call does nothing. Otherwise it unloads
        /// the editor and drops the list, and GetData must run again before any command that reads
        /// Categories.
        /// </summary>
        public void UnLoad()
        {
            if (Categories == null) return;
            EditorViewModel.Unload();
            Categories = null;
        }

        private void OnEditName()
        {
            IsNameEditable = !IsNameEditable;
        }

        public void GetData()
        {
            // If DataWrapper has no categories, nothing else changes, including the current
            // category and the editor.
            Categories = DataWrapper.CategoryViewModels;

            if (Categories != null)
            {
                // Categories are initialized in parallel. Because each category's Initialize does
                // its main work only on the first call, a repeated GetData mostly resets selection
                // states.
                Parallel.For(0, Categories.Count, index =>
                    {
                        CategoryViewModel category = Categories[index];
                        category.Initialize();
                    });


                EditorViewModel.CurrentApplication = null;
                if (Categories.Count > 0)
                {
                    CurrentCategory = Categories[0];
                }
            }
        }

        private void OnAddCategory()
        {
            // For example, with a CategoryLimit of 5 and five categories, nothing is added and the
            // name box keeps its text.
            if (Categories.Count < DataWrapper.LauncherRights.RightDetail.CategoryLimit)
            {
                if (string.IsNullOrEmpty(NewCategoryName))
                {
                    NewCategoryName = Resources.NewCat_Name;
                }
                CategoryViewModel category = new CategoryViewModel();
                // The id is a new GUID, as with program folders, so no two categories share one.
                category.Model.CategoryId = System.Guid.NewGuid().ToString("N");
                category.Model.Name = NewCategoryName;
                // The category is initialized before it is added, then the name box is cleared and
                // the new category becomes current.
                category.Initialize();
                Categories.Add(category);
                NewCategoryName = "";
                CurrentCategory = category;
            }
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render
                , new System.Action(Keyboard.ClearFocus));
        }
    }
}
