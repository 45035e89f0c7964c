/*
 * Holds a menu's entries as an observable collection of MenuControlViewModel, created empty in the
 * constructor. It also has command slots that stay null until assigned from outside, and a
 * MenuTouched event carrying an EAction.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Norbezo.Models.LockedMenu;
using Microsoft.Practices.Prism.Commands;

namespace Norbezo.ViewModels.LockedMenu
{
    public class MenuViewModel : BaseViewModel
    {
        #region Privates

        private ObservableCollection<MenuControlViewModel> _menuControlViewModels;

        public event EventHandler<EAction> MenuTouched;

        #endregion

        #region Props

        public ICommand MenuTouchCommand { get; set; }

        public ICommand SettingTouchCommand { get; set; }

        public ICommand CloseTouchCommand { get; set; }

        public ICommand ShutdownTouchCommand { get; set; }

        public ICommand RebootTouchCommand { get; set; }

        /// <summary>
        /// Replacing the collection raises no change notification; adding or removing entries on
        /// the current collection notifies through ObservableCollection.
        /// </summary>
        public ObservableCollection<MenuControlViewModel> MenuControlViewModels
        {
            get { return _menuControlViewModels; }
            set
            {
                _menuControlViewModels = value;
            }
        }

        #endregion

        public MenuViewModel()
        {
            _menuControlViewModels = new ObservableCollection<MenuControlViewModel>();
        }

    }
}
