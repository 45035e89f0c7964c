/*
 * Code-behind for the locked screen. It creates its own ScreenMenuViewModel as DataContext and
 * gives it a menu of reboot, shutdown and close-app entries. Every load hides the menu, and the
 * back button is forwarded to the view model's back command.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Norbezo.Utils;
using Norbezo.ViewModels.LockedMenu;

namespace Norbezo.View.LockedMenu
{
    /// <summary>
    /// Interaction logic for ScreenMenu.xaml
    /// </summary>
    public partial class ScreenMenu : UserControl
    {
        public ScreenMenuViewModel ViewModel
        {
            get { return DataContext as ScreenMenuViewModel; }
            set { DataContext = value; }
        }

        public ScreenMenu()
        {
            // Assigned before InitializeComponent so the XAML bindings resolve against this view
            // model from the start.
            ViewModel = new ScreenMenuViewModel();
            this.InitializeComponent();

            var menuViewModel = new MenuViewModel();
            menuViewModel.MenuControlViewModels = new ObservableCollection<MenuControlViewModel>();
            // The order of these Add calls sets the order of the entries in the menu.
            menuViewModel.MenuControlViewModels.Add(new MenuControlRebootViewModel());
            menuViewModel.MenuControlViewModels.Add(new MenuControlShutdownViewModel());
            menuViewModel.MenuControlViewModels.Add(new MenuControlCloseAppViewModel());
            this.ViewModel.CurrentMenuViewModel = menuViewModel;


            this.Loaded += OnLoaded;
        }


        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Runs on every Loaded event, so the menu also starts collapsed when the control is
            // shown again.
            ViewModel.MenuVisibility = false;
        }

        private void BackBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // The back command receives no parameter.
            ViewModel.OnBackButtonCommand.Execute(null);
        }
    }
}
