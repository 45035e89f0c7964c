/*
 * Hosts the settings screen as two child regions and turns its close command into a check followed
 * by a background save. OnCloseSetting runs CanSave over every category and its applications, and
 * on a failure only publishes a popup that stays open. Otherwise Save, on a worker task, stores
 * the chosen language, saves the general settings and the configuration, unloads the application
 * settings, then disposes and clears every category view model. Its continuation on the dispatcher
 * shows the result, raises CloseSetting only when nothing faulted, and clears IsLoading.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Launcher.Properties;
using Microsoft.Practices.Prism.Commands;

namespace Launcher.ViewModels.MainScreens
{
    public class SettingsViewModel : BaseViewModel, IContainer, IRegion
    {
        private IRegion _currentRegion;
        private bool _isLoading;

        /// <summary>
        /// Raised on the dispatcher thread, from the continuation of Save; the shell reloads the
        /// configuration and returns to the launcher in its handler.
        /// </summary>
        public event EventHandler CloseSetting;

        public IRegion CurrentRegion
        {
            get { return _currentRegion; }
            set
            {
                _currentRegion = value;
                OnPropertyChanged("CurrentRegion");
            }
        }

        /// <summary>
        /// Save reads these by index, 0 as general and 1 as application settings, through "as"
        /// casts, so another order turns those casts to null and their save steps are skipped.
        /// </summary>
        public ObservableCollection<IRegion> Regions { get; set; }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public ICommand CloseSettingCommand { get; set; }

        public SettingsViewModel()
        {
            CloseSettingCommand = new DelegateCommand(OnCloseSetting);
            Regions= new ObservableCollection<IRegion>
            {
                new GeneralSettingViewModel(),
                new ApplicationSettingViewModel()
            };

            CurrentRegion = Regions[0];
        }

        private void OnCloseSetting()
        {
            PopupEventArgs popUpArgs;
            // CanSave always hands back an args object, so on failure popUpArgs already carries
            // the message of a failing category or application.
            if (!CanSave(out popUpArgs))
            {

                // The popup sets no ActiveTime here, so the shell leaves it open until it is
                // touched instead of closing it on a timer.
                popUpArgs.Background = (SolidColorBrush) new BrushConverter().ConvertFrom("#99FFFFFF");
               App.EventAggregator.GetEvent<PopupEvent>().Publish(popUpArgs);

                return;
            }
            Save();

        }

        private void Save()
        {


            IsLoading = true;
            var loadingTask=new Task(() =>
            {
                var generalSettingViewModel = Regions[0] as GeneralSettingViewModel;
                var applicationSettingViewModel = Regions[1] as ApplicationSettingViewModel;

                if (generalSettingViewModel != null)
                {
                    // The language picked on the interface screen, the first child of the general
                    // settings, becomes the current language before the general settings are
                    // saved.
                    var interfaceScreenViewModel = generalSettingViewModel.Regions[0] as InterfaceScreenViewModel;
                    if (interfaceScreenViewModel != null) GlobalSettings.Instance.CurrentLanguage = interfaceScreenViewModel.DefaultLanguage;
                    generalSettingViewModel.Save();
                }

                DataWrapper.SaveConfiguration();

                if (applicationSettingViewModel != null)
                {
                    applicationSettingViewModel.UnLoad();
                }


                // Every category and each of its applications is disposed on parallel threads,
                // then the list is emptied; the shell refills it with
                // DataWrapper.LoadConfiguration when CloseSetting fires.
                var categories = DataWrapper.CategoryViewModels;

                Parallel.For(0, categories.Count, index =>
                {
                    var category = categories[index];
                    foreach (var application in category.Applications)
                    {
                        application.Dispose();
                    }

                    category.Dispose();
                });

                // Clear runs only after Parallel.For has returned, so no category is removed from
                // the list while another thread is still disposing it.
                categories.Clear();
            });

            // The popup, the close event and IsLoading reset run through the dispatcher because
            // they touch bound properties and the UI from a worker thread. A failed save shows its
            // error and leaves the settings open, so they can be saved again.
            loadingTask.ContinueWith(task => Application.Current.Dispatcher.Invoke(() =>
            {
                App.EventAggregator.GetEvent<PopupEvent>().Publish(new PopupEventArgs
                {
                    ActiveTime = 3,
                    Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#99FFFFFF"),
                    Message = task.IsFaulted ? task.Exception.GetBaseException().Message : Resources.AppSave_Success
                });
                    
                if (CloseSetting != null && !task.IsFaulted) CloseSetting(this, new EventArgs());
                IsLoading = false;
            }));

            loadingTask.Start();


        }

        /// <summary>
        /// Checks each category and then its applications, one category per parallel iteration, and
        /// asks the loop to stop once any check fails. Iterations already running go on, so the
        /// message kept is from whichever failing item wrote last, and canSave only ever moves from
        /// true to false. With no categories it returns true and sets no message.
        /// </summary>
        private static bool CanSave(out PopupEventArgs popUpArgs)
        {
            var canSave = true;

            var popUp = new PopupEventArgs();

            Parallel.For(0, DataWrapper.CategoryViewModels.Count, (i, outerLoopState) =>
            {
                string message;
                if (!DataWrapper.CategoryViewModels[i].CanSave(out message))
                {
                    popUp.Message = DataWrapper.CategoryViewModels[i].Model.Name + " : " + message;
                    canSave = false;
                    // Stop only keeps new iterations from starting; this one still goes on to
                    // check its applications.
                    outerLoopState.Stop();
                }

                foreach (var app in DataWrapper.CategoryViewModels[i].Applications)
                {
                    if (app.CanSave(out message)) continue;
                    popUp.Message = app.Model.Name + " : " + message;
                    canSave = false;
                    break;
                }

                if (!canSave) outerLoopState.Stop();
            });

            popUpArgs = popUp;
            return canSave;
        }
    }
}
