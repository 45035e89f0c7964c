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
            // Set before InitializeComponent so bindings resolve against it from the start.
            ViewModel = new ScreenMenuViewModel();
            this.InitializeComponent();

            // Items are added in reboot, shutdown, close-app order, which the collection keeps.
            var mvp = new MenuViewModel();
            mvp.MenuControlViewModels = new ObservableCollection<MenuControlViewModel>();
            mvp.MenuControlViewModels.Add(new MenuControlRebootViewModel());
            mvp.MenuControlViewModels.Add(new MenuControlShutdownViewModel());
            mvp.MenuControlViewModels.Add(new MenuControlCloseAppViewModel());
            this.ViewModel.CurrentMenuViewModel = mvp;


            this.Loaded += OnLoaded;
        }


        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Hides the menu every time the control is loaded.
            ViewModel.MenuVisibility = false;
        }

        private void BackBtn_OnBactButtonCompute(object sender, RoutedEventArgs e)
        {
            // The back action lives in the view model; no parameter is passed.
            ViewModel.OnBackButtonCommand.Execute(null);
        }
    }
}
