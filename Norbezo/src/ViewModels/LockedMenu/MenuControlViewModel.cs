/*
 * Defines the view models for the locked-menu touch buttons. The base class holds a label, an icon
 * geometry and an action value, and each of their setters notifies bindings. Each of the three
 * subclasses fills these in its constructor and binds TouchCommand to its own handler. One handler
 * ends only this WPF application; the other two start the Windows shutdown tool to power off or
 * restart the machine. No state is shared between instances.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Norbezo.Models.LockedMenu;
using Microsoft.Practices.Prism.Commands;

namespace Norbezo.ViewModels.LockedMenu
{

    /// <summary>
    /// Base for a locked-menu button: a label, a vector icon, an action value and the command run
    /// on touch.
    /// </summary>
    public class MenuControlViewModel : BaseViewModel
    {
        #region Private

        private string _buttonLabel;
        private Geometry _iconData;
        private EAction _action;

        #endregion

        #region Props

        /// <summary>
        /// Not a notifying property. Subclasses assign it in their constructors, before any binding
        /// reads it.
        /// </summary>
        public ICommand TouchCommand { get; set; }

        public string ButtonLabel
        {
            get { return _buttonLabel; }
            // Unlike setters that compare first, this one raises PropertyChanged on every
            // assignment, even when the value is the same. IconData and Action behave the same
            // way.
            set
            {
                _buttonLabel = value;
                OnPropertyChanged("ButtonLabel");
            }
        }

        public Geometry IconData
        {
            get { return _iconData; }
            set
            {
                _iconData = value;
                OnPropertyChanged("IconData");
            }
        }

        public EAction Action
        {
            get { return _action; }
            set
            {
                _action = value;
                OnPropertyChanged("Action");
            }
        }

        #endregion

    }

    /// <summary>
    /// The quit button ends only this application, while the other two subclasses act on the whole
    /// machine.
    /// </summary>
    public class MenuControlCloseAppViewModel : MenuControlViewModel
    {
        public MenuControlCloseAppViewModel()
        {
            Action = EAction.CloseApp;
            ButtonLabel = "Quitter";
            // The path markup is parsed into a new Geometry for every instance.
            IconData = Geometry.Parse("M10.9,17.7H0V0h10.9v1.7H1.7V16h9.1V17.7z M13,8.9L8.3,4.2v3H4.4v3.3h3.9v3L13,8.9z");
            // The command is built with no can-execute check, so the button is always enabled.
            TouchCommand = new DelegateCommand(OnCloseTouch);
        }

        private void OnCloseTouch()
        {
            // Ends the WPF application, raising its Exit event.
            Application.Current.Shutdown();
        }
    }

    public class MenuControlShutdownViewModel : MenuControlViewModel
    {
        public MenuControlShutdownViewModel()
        {
            Action = EAction.Shutdown;
            ButtonLabel = "Arrêter";
            IconData = Geometry.Parse("M17.1,14.2c0.5-1,0.8-2.1,0.9-3.3h-2.6c-0.1,0.7-0.3,1.4-0.5,2L17.1,14.2z M14.2,14c-0.4,0.6-0.9,1-1.5,1.5l1.3,2.3c0.9-0.6,1.8-1.5,2.4-2.4L14.2,14z M11.7,16.2c-0.6,0.3-1.3,0.5-2,0.5v2.6c1.2-0.1,2.3-0.4,3.3-0.9L11.7,16.2z M8.4,16.7c-3.2-0.3-5.8-3-5.8-6.4c0-2.1,1.1-4,2.7-5.2L4,2.8c-2.4,1.6-4,4.4-4,7.5c0,4.8,3.7,8.7,8.4,9L8.4,16.7L8.4,16.7z M15.4,9.7H18c-0.1-1.2-0.4-2.3-0.9-3.3l-2.2,1.3C15.2,8.3,15.3,9,15.4,9.7z M14.2,6.6l2.3-1.3c-0.6-0.9-1.5-1.8-2.4-2.4l-1.3,2.3C13.3,5.5,13.8,6,14.2,6.6z M7.7,0h2.6v7.7H7.7V0z");
            TouchCommand = new DelegateCommand(OnShutdownTouch);
        }

        private void OnShutdownTouch()
        {
            // Starts shutdown.exe: /s powers off, /t 0 removes the delay, and /f forces running
            // applications to close. Process.Start returns without waiting for the tool to finish.
            System.Diagnostics.Process.Start("shutdown", "/s /t 0 /f");
        }
    }

    public class MenuControlRebootViewModel : MenuControlViewModel
    {
        public MenuControlRebootViewModel()
        {
            Action = EAction.Reboot;
            ButtonLabel = "Redémarrer";
            IconData = Geometry.Parse("M18,10.3c0,5-4,9-9,9s-9-4-9-9c0-3.1,1.6-5.8,4-7.5l1.3,2.2c-1.6,1.2-2.7,3.1-2.7,5.2c0,3.6,2.9,6.4,6.4,6.4s6.4-2.9,6.4-6.4c0-2.1-1.1-4-2.7-5.2L14,2.8C16.4,4.4,18,7.2,18,10.3z M7.7,7.7h2.6V0H7.7V7.7z");
            TouchCommand = new DelegateCommand(OnRebootTouch);
        }

        private void OnRebootTouch()
        {
            // Same switches as the shutdown handler, except /r restarts the machine instead of
            // powering it off.
            System.Diagnostics.Process.Start("shutdown", "/r /t 0 /f");
        }
    }
}
