/*
 * Edits one program chosen by outside code through CurrentApplication. GetData fills Categories
 * from DataWrapper before editing. The file dialogs write the chosen paths straight onto the
 * program's model. OnSave validates through CanSave and then either moves the program to
 * SelectedCategory or flags the empty fields, and in both cases publishes a popup through the
 * event aggregator. OnDelete asks for confirmation before removing the program through
 * DataWrapper, and Unload drops every reference when the editor is hidden.
 */
using Norbezo.Models;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Launcher.Properties;
using Launcher.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Launcher.ViewModels.UiElements
{
    /// <summary>
    /// Editor for a single program: edits its model, moves it between categories and deletes it.
    /// Setting CurrentApplication to null closes the editor.
    /// </summary>
    public class ApplicationEditorViewModel : Norbezo.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Target category for OnSave, compared by reference with the category that currently lists
        /// the program; selecting the same category leaves the lists untouched.
        /// </summary>
        private CategoryViewModel _selectedCategory;
        public CategoryViewModel SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }
            set
            {
                _selectedCategory = value;
                OnPropertyChanged("SelectedCategory");
            }
        }

        private ApplicationViewModel _currentApplication;
        public ApplicationViewModel CurrentApplication
        {
            get
            {
                return _currentApplication;
            }
            set
            {
                _currentApplication = value;
                OnPropertyChanged("CurrentApplication");
            }
        }

        /// <summary>
        /// Filled by GetData and cleared by Unload; OnSave searches it to find which category
        /// currently holds the program.
        /// </summary>
        private ObservableCollection<CategoryViewModel> _categories;
        public ObservableCollection<CategoryViewModel> Categories
        {
            get
            {
                return _categories;
            }
            set
            {
                _categories = value;
                OnPropertyChanged("Categories");
            }
        }

        /// <summary>
        /// NameNotFilled, DescrNotFilled, PicNotFilled and ExeNotFilled are each set by a failed
        /// OnSave when their model field is null or empty, and all four are cleared together by a
        /// successful one.
        /// </summary>
        private bool _nameNotFilled;
        public bool NameNotFilled
        {
            get
            {
                return _nameNotFilled;
            }
            set
            {
                _nameNotFilled = value;
                OnPropertyChanged("NameNotFilled");
            }
        }

        private bool _pictureNotFilled;
        public bool PictureNotFilled
        {
            get
            {
                return _pictureNotFilled;
            }
            set
            {
                _pictureNotFilled = value;
                OnPropertyChanged("PictureNotFilled");
            }
        }

        private bool _descrNotFilled;
        public bool DescrNotFilled
        {
            get
            {
                return _descrNotFilled;
            }
            set
            {
                _descrNotFilled = value;
                OnPropertyChanged("DescrNotFilled");
            }
        }

        /// <summary>
        /// Reflects only PictureLinePath; the Grid picture path is not checked when flags are set.
        /// </summary>
        private bool _picNotFilled;
        public bool PicNotFilled
        {
            get
            {
                return _picNotFilled;
            }
            set
            {
                _picNotFilled = value;
                OnPropertyChanged("PicNotFilled");
            }
        }

        private bool _exeNotFilled;
        public bool ExeNotFilled
        {
            get
            {
                return _exeNotFilled;
            }
            set
            {
                _exeNotFilled = value;
                OnPropertyChanged("ExeNotFilled");
            }
        }

        public ICommand SelectPictureCommand { get; set; }
        public ICommand SelectExeCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand ExitCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        public ApplicationEditorViewModel()
        {
            SelectPictureCommand = new DelegateCommand<object>(OnSelectPicture);
            SelectExeCommand = new DelegateCommand(OnSelectExe);
            SaveCommand = new DelegateCommand(OnSave);
            ExitCommand = new DelegateCommand(OnExit);
            DeleteCommand = new DelegateCommand(OnDelete);
        }

        /// <summary>
        /// Nothing is deleted unless the user answers Yes; answering No keeps the editor open on
        /// the same program.
        /// </summary>
        private void OnDelete()
        {
            // The program's current name is formatted into the confirmation text, so an unsaved
            // rename already shows here.
            if (LauncherMessageBox.Show(string.Format(Resources.MessageBox_Application, CurrentApplication.Model.Name), Resources.MessageBox_Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                DataWrapper.DeleteApplication(CurrentApplication);
                // Cleared only after DataWrapper.DeleteApplication returns, so the editor no
                // longer points at the removed program.
                CurrentApplication = null;
            }
        }
        private void OnExit()
        {
            CurrentApplication = null;
        }

        /// <summary>
        /// On success the program moves to SelectedCategory when that differs from the category
        /// that now holds it; on failure each empty required field is flagged for the view.
        /// </summary>
        private void OnSave()
        {
            // Failure colour unless CanSave passes, in which case it is swapped for the success
            // colour below.
            var background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#99000000"));
            string error;
            // On failure, CanSave's error text becomes the popup message unchanged.
            if (CurrentApplication.CanSave(out error))
            {
                // Found by reference, since the edited view model is the same instance shown in
                // the category list.
                var catFrom = Categories.FirstOrDefault(category => category.Applications.Any(application => application == CurrentApplication));
                // A program in no category yet is not added here. A success clears the flags that
                // an earlier failure set.
                if (catFrom != null && catFrom != SelectedCategory)
                {
                    catFrom.Applications.Remove(CurrentApplication);
                    SelectedCategory.Applications.Add(CurrentApplication);
                }
                // Chained assignment: all four flags become false in one statement.
                PicNotFilled = NameNotFilled = DescrNotFilled = ExeNotFilled = false;
                background = (SolidColorBrush)(new BrushConverter().ConvertFrom("#99a2be4b"));
                error = Resources.AppSave_Success;
            }
            else
            {
                // Each flag is judged on its own field. For example, with a name, description and
                // line picture set but AppPath empty, only ExeNotFilled becomes true.
                PicNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.PictureLinePath);
                NameNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.Name);
                DescrNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.Description);
                ExeNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.AppPath);
            }

            // Published for both outcomes, so the user always gets a popup with either CanSave's
            // error or the success text.
            App.EventAggregator.GetEvent<PopupEvent>().Publish(new PopupEventArgs()
            {
                Message = error,
                Background = background,
                ActiveTime = 5
            });
        }

        /// <summary>
        /// The parameter "Line" or "Grid" picks which picture path is set; other values are
        /// ignored.
        /// </summary>
        private void OnSelectPicture(object obj)
        {
            var type = obj as string;
            var dlg = new OpenFileDialog();
            dlg.DefaultExt = ".jpg";
            dlg.Filter = "Image files (*.jpg,*.jpeg,*.png,*.bmp)|*.jpg;*.jpeg;*.png;*.bmp|All files (*.*)|*.*";
            var result = dlg.ShowDialog();

            // A cancelled dialog or no program being edited changes nothing, but focus is still
            // cleared below.
            if (result == true && CurrentApplication != null)
            {
                switch (type)
                {
                    case "Line":
                        CurrentApplication.Model.PictureLinePath = dlg.FileName;
                        break;
                    case "Grid":
                        CurrentApplication.Model.PictureGridPath = dlg.FileName;
                        break;
                    default:
                        break;
                }
            }

            // Queued at Render priority so the focus clearing runs after the dialog has closed and
            // the window is active again.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
        }

        private void OnSelectExe()
        {
            var dlg = new OpenFileDialog();
            dlg.DefaultExt = ".exe";
            // Shortcut files are accepted as well as executables; AppPath stores whichever file
            // was picked, unchanged.
            dlg.Filter = "Executable files (*.exe;*.lnk)|*.exe;*.lnk|All files (*.*)|*.*";
            var result = dlg.ShowDialog();
            if (result == true && CurrentApplication != null)
            {
                // Written onto the model at once rather than staged, so the new path stays on the
                // model object even if the editor is left through Exit without saving.
                CurrentApplication.Model.AppPath = dlg.FileName;
            }
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
        }

        /// <summary>
        /// OnSave looks the program up in Categories, so this must run before a save can move
        /// anything.
        /// </summary>
        public void GetData()
        {
            Categories = DataWrapper.CategoryViewModels;
        }

        /// <summary>
        /// Drops references so the editor holds no category or program data while hidden.
        /// </summary>
        public void Unload()
        {
            Categories = null;
            CurrentApplication = null;
            SelectedCategory = null;
        }
    }
}
