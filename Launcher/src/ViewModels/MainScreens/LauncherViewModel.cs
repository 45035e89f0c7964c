/*
 * Drives the main launcher screen: it holds the categories loaded from DataWrapper, tracks whether
 * they are shown in Line or Grid form, and routes navigation commands. Load must run first, since
 * it fills Categories, pushes the current visual state to each category and selects the first one.
 * Category navigation and Grid-mode application navigation are not handled here but raised as
 * CategoryNavigationRequested, while Line-mode application navigation goes to the current
 * category. Save, Load and SwitchVisualState each fan out across categories with Parallel.For.
 */
using Norbezo.Models;
using Launcher.DataManager;
using Launcher.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Threading.Tasks;

namespace Launcher.ViewModels.MainScreens
{
    public class LauncherViewModel : Norbezo.ViewModels.BaseViewModel, IRegion
    {
        /// <summary>
        /// Raised after every SwitchVisualState and after a Load that found categories, once all
        /// categories have taken the new state.
        /// </summary>
        public event EventHandler VisualStateChanged;
        public event EventHandler<EDirection> CategoryNavigationRequested;

        /// <summary>
        /// Kept alongside VisualState; SwitchVisualState sets both together, true exactly when the
        /// state becomes Line.
        /// </summary>
        private bool _isLine = true;
        public bool IsLine
        {
            get { return _isLine; }
            set
            {
                _isLine = value;
                OnPropertyChanged("IsLine");
            }
        }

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

        private CategoryViewModel _currentCategory;
        public CategoryViewModel CurrentCategory
        {
            get
            {
                return _currentCategory;
            }
            set
            {
                _currentCategory = value;
                OnPropertyChanged("CurrentCategory");
            }
        }

        /// <summary>
        /// Horizontal margin chosen by SwitchVisualState: 5 on each side in Grid, 35 in Line.
        /// </summary>
        private Thickness _visualStateMargin;
        public Thickness VisualStateMargin
        {
            get
            {
                return _visualStateMargin;
            }
            set
            {
                _visualStateMargin = value;
                OnPropertyChanged("VisualStateMargin");
            }
        }

        private EVisualState _visualState;
        public EVisualState VisualState
        {
            get
            {
                return _visualState;
            }
            set
            {
                _visualState = value;
                OnPropertyChanged("VisualState");
            }
        }

        private string _launcherLogo;
        public string LauncherLogo
        {
            get
            {
                return _launcherLogo;
            }
            set
            {
                _launcherLogo = value;
                OnPropertyChanged("LauncherLogo");
            }
        }

        public ICommand CategoryNavigationCommand { get; set; }
        public ICommand ApplicationNavigationCommand { get; set; }
        public ICommand SwitchingViewCommand { get; set; }

        public LauncherViewModel()
        {
            Categories = new ObservableCollection<CategoryViewModel>();
            SwitchingViewCommand = new DelegateCommand(OnSwitch);
            ApplicationNavigationCommand = new DelegateCommand<EDirection?>(OnApplicationNavigation);
            CategoryNavigationCommand = new DelegateCommand<EDirection?>(OnCategoryNavigation);
        }

        private void OnCategoryNavigation(EDirection? direction)
        {
            if (CategoryNavigationRequested != null)
            {
                // direction.Value throws if the command runs with a null parameter while a handler
                // is attached.
                CategoryNavigationRequested(this, direction.Value);
            }
        }

        /// <summary>
        /// In Line mode left/right moves within the current category; in Grid mode the direction is
        /// turned vertical and handed to category navigation. Line mode does nothing without a
        /// current category, which Load sets only when categories exist.
        /// </summary>
        private void OnApplicationNavigation(EDirection? direction)
        {
            if (VisualState == EVisualState.Line)
            {
                if (CurrentCategory != null)
                    CurrentCategory.OnApplicationNavigation(direction.Value);
            }
            else
            {
                if (CategoryNavigationRequested != null)
                {
                    CategoryNavigationRequested(this, direction.Value.ToVertical());
                }
            }
        }

        private void OnSwitch()
        {
            SwitchVisualState();
        }

        public void Save()
        {
            // Categories are saved concurrently in no fixed order and the call returns when all
            // have finished; an exception in any category surfaces as an AggregateException.
            Parallel.For(0, Categories.Count, index =>
            {
                var category = Categories[index];
                category.Save();
            });
        }

        /// <summary>
        /// Reloads categories from DataWrapper and reapplies the mode that was active before, then
        /// selects the first category. With no categories, only the logo is refreshed and there is
        /// no current category.
        /// </summary>
        public void Load()
        {
            // The collection from DataWrapper replaces the current one and may be null; null and
            // empty both leave no current category.
            Categories = DataWrapper.CategoryViewModels;
            if (Categories != null && Categories.Count > 0)
            {
                //Switch to the same view state that the one we were before
                VisualState = VisualState;
                // Each category is initialized and then given the state, concurrently across
                // categories; VisualStateChanged fires only after all of them finish.
                Parallel.For(0, Categories.Count, index =>
                {
                    var category = Categories[index];
                    category.Initialize();
                    category.SwitchToVisualState(this.VisualState);
                });
                if (VisualStateChanged != null)
                    VisualStateChanged(this, new EventArgs());

                //Select the first category showed
                CurrentCategory = Categories[0];
            }
            else
                CurrentCategory = null;

            // The logo is refreshed on every Load, with or without categories.
            LauncherLogo = GlobalSettings.Instance.LogoPath;
        }

        public void SwitchVisualState()
        {
            // Toggles, so any state other than Line switches to Line. IsLine, VisualState, each
            // category and the margin are all updated before VisualStateChanged is raised.
            if (VisualState == EVisualState.Line)
            {
                IsLine = false;
                VisualState = EVisualState.Grid;
                Parallel.For(0, Categories.Count, index =>
                {
                    var category = Categories[index];
                    category.SwitchToVisualState(EVisualState.Grid);
                });
                VisualStateMargin = new Thickness(5, 0, 5, 0);
            }
            else
            {
                IsLine = true;
                VisualState = EVisualState.Line;
                Parallel.For(0, Categories.Count, index =>
                {
                    var category = Categories[index];
                    category.SwitchToVisualState(EVisualState.Line);
                });
                VisualStateMargin = new Thickness(35, 0, 35, 0);
            }
            if (VisualStateChanged != null)
                VisualStateChanged(this, new EventArgs());
            // GetTotalMemory(false) writes the current managed heap estimate to the console
            // without forcing a collection.
            System.Console.WriteLine(GC.GetTotalMemory(false));
        }

        public void OnClose()
        {
        }
    }
}
