/*
 * Runs a touch menu whose visibility MenuTouchCommand toggles. The four action commands each
 * report one EAction through MenuTouched and then hide the menu. What an action actually does is
 * left to the subscribers; with none attached, an action command only hides the menu.
 */
using Norbezo.Models;
using Norbezo.Models.LockedMenu;
using Launcher.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;

namespace Launcher.ViewModels.UiElements
{
    /// <summary>
    /// Pop-up menu: each item reports its action through MenuTouched and then hides the menu.
    /// </summary>
    public class MenuViewModel : Norbezo.ViewModels.BaseViewModel
    {
        /// <summary>
        /// Carries the chosen action to subscribers; this class does nothing else with the value.
        /// </summary>
        public event EventHandler<EAction> MenuTouched;

        public ICommand MenuTouchCommand { get; set; }
        public ICommand SettingTouchCommand { get; set; }
        public ICommand CloseTouchCommand { get; set; }
        public ICommand ShutdownTouchCommand { get; set; }
        public ICommand RebootTouchCommand { get; set; }


        /// <summary>
        /// Menu starts hidden; OnMenuTouch toggles it.
        /// </summary>
        private EVisibility _menuVisibility = EVisibility.Hidden;
        public EVisibility MenuVisibility
        {
            get
            {
                return _menuVisibility;
            }
            set
            {
                _menuVisibility = value;
                OnPropertyChanged("MenuVisibility");
            }
        }

        public MenuViewModel()
        {
            MenuTouchCommand = new DelegateCommand(OnMenuTouch);
            SettingTouchCommand = new DelegateCommand(OnSettingTouch);
            CloseTouchCommand = new DelegateCommand(OnCloseTouch);
            ShutdownTouchCommand = new DelegateCommand(OnShutdownTouch);
            RebootTouchCommand = new DelegateCommand(OnRebootTouch);
        }

        /// <summary>
        /// Action is raised before hiding, so the menu is still visible while handlers run.
        /// </summary>
        private void OnRebootTouch()
        {
            if (MenuTouched != null)
            {
                MenuTouched(this, EAction.Reboot);
            }
            MenuVisibility = EVisibility.Hidden;
        }

        /// <summary>
        /// Same pattern as reboot, reporting Shutdown.
        /// </summary>
        private void OnShutdownTouch()
        {
            if (MenuTouched != null)
            {
                MenuTouched(this, EAction.Shutdown);
            }
            MenuVisibility = EVisibility.Hidden;
        }

        /// <summary>
        /// Reports CloseApp, then hides the menu.
        /// </summary>
        private void OnCloseTouch()
        {
            if (MenuTouched != null)
            {
                MenuTouched(this, EAction.CloseApp);
            }
            MenuVisibility = EVisibility.Hidden;
        }

        /// <summary>
        /// Reports OpenSetting, then hides the menu.
        /// </summary>
        private void OnSettingTouch()
        {
            if (MenuTouched != null)
            {
                MenuTouched(this, EAction.OpenSetting);
            }
            MenuVisibility = EVisibility.Hidden;
        }

        /// <summary>
        /// Visible becomes Hidden and any other value becomes Visible, so starting from Hidden the
        /// first touch shows the menu and the second hides it.
        /// </summary>
        private void OnMenuTouch()
        {
            MenuVisibility = (MenuVisibility == EVisibility.Visible) ? EVisibility.Hidden : EVisibility.Visible;
        }
    }
}
