/*
 * Drives the launcher shell: it owns the start screen, launcher and settings regions plus the
 * widget and menu, and switches CurrentRegion and the visibility flags as events arrive. The start
 * screen's EnterTouched opens the launcher, and a timer ticking every 2 seconds returns to the
 * start screen once input has been idle for GlobalSettings.Instance.IdleTimer seconds. Each menu
 * action is held in PasswordAction behind the password mode and runs only after OnPwdValidate
 * matches the typed password with the stored one. Popup, keyboard and application events arrive
 * through the event aggregator, and application events keep AppLaunched and LockBackground in step
 * with the widget's process. The flag buttons follow GlobalSettings.Instance.CurrentLanguage.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Norbezo.Extensions;
using Norbezo.Localization;
using Norbezo.Models;
using Norbezo.Models.LockedMenu;
using Norbezo.Utils;
using Norbezo.VirtualKeyboard.ViewModel;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Launcher.ViewModels.UiElements;
using Microsoft.Practices.Prism.Commands;

namespace Launcher.ViewModels
{
    public class ShellViewModel : Norbezo.ViewModels.BaseViewModel, IContainer
    {
        #region attributes

        private MainScreens.LauncherViewModel _launcherViewModel;
        private SettingsViewModel _settingsViewModel;
        private StartScreenViewModel _startScreenViewModel;
        private WidgetViewModel _widgetViewModel;
        private MenuViewModel _menuViewModel;

        /// <summary>
        /// True from a launch until an ApplicationEvent with Closed arrives; while true, another
        /// launch request only brings the running program to the front.
        /// </summary>
        private bool _appLaunched;
        private bool _settingsVisible;
        private bool _isKeyboardVisible;
        private string _errorMsg;
        /// <summary>
        /// Set while the password mode is shown or a program runs; HidePasswordMode and a closed
        /// ApplicationEvent clear it.
        /// </summary>
        private bool _lockBackground;
        private bool _passwordVisible;
        private SecureString _password;
        private bool _startScreenVisible;

        private bool _popupIsOpen;
        private string _popupMessage;
        private ICommand _validatePasswordCommand;
        /// <summary>
        /// Set by OnMenuTouched to the chosen menu action and run by OnPwdValidate only after the
        /// password matches; a menu touch with an action outside its switch leaves the earlier
        /// action in place.
        /// </summary>
        public Action PasswordAction;
        private SolidColorBrush _popupBackground;
        private IRegion _currentRegion;

        #endregion

        #region properties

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
        /// Holds the start screen, launcher and settings view models in that order; CurrentRegion
        /// is always set to one of them here.
        /// </summary>
        public ObservableCollection<IRegion> Regions { get; set; }

        public LauncherViewModel LauncherViewModel
        {
            get { return _launcherViewModel; }
            set
            {
                _launcherViewModel = value;
                OnPropertyChanged("LauncherViewModel");
            }
        }

        public SettingsViewModel SettingsViewModel
        {
            get { return _settingsViewModel; }
            set
            {
                _settingsViewModel = value;
                OnPropertyChanged("SettingsViewModel");
            }
        }

        public StartScreenViewModel StartScreenViewModel
        {
            get { return _startScreenViewModel; }
            set
            {
                _startScreenViewModel = value;
                OnPropertyChanged("StartScreenViewModel");
            }
        }

        public WidgetViewModel WidgetViewModel
        {
            get { return _widgetViewModel; }
            set
            {
                _widgetViewModel = value;
                OnPropertyChanged("WidgetViewModel");
            }
        }

        public MenuViewModel MenuViewModel
        {
            get { return _menuViewModel; }
            set
            {
                _menuViewModel = value;
                OnPropertyChanged("MenuViewModel");
            }
        }

        public bool AppLaunched
        {
            get { return _appLaunched; }
            set
            {
                _appLaunched = value;
                OnPropertyChanged("AppLaunched");
            }
        }

        public bool SettingsVisible
        {
            get { return _settingsVisible; }
            set
            {
                _settingsVisible = value;
                OnPropertyChanged("SettingsVisible");
            }
        }

        public bool IsKeyboardVisible
        {
            get { return _isKeyboardVisible; }
            set
            {
                _isKeyboardVisible = value;
                OnPropertyChanged("IsKeyboardVisible");
            }
        }

        public string ErrorMsg
        {
            get { return _errorMsg; }
            set
            {
                _errorMsg = value;
                OnPropertyChanged("ErrorMsg");
            }
        }

        public bool LockBackground
        {
            get { return _lockBackground; }
            set
            {
                _lockBackground = value;
                OnPropertyChanged("LockBackground");
            }
        }

        public bool PasswordVisible
        {
            get { return _passwordVisible; }
            set
            {
                _passwordVisible = value;
                OnPropertyChanged("PasswordVisible");
            }
        }

        public SecureString PasswordSecureString
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("PasswordSecureString");
            }
        }

        public bool StartScreenVisible
        {
            get { return _startScreenVisible; }
            set
            {
                _startScreenVisible = value;
                OnPropertyChanged("StartScreenVisible");
            }
        }

        public bool PopupIsOpen
        {
            get { return _popupIsOpen; }
            set
            {
                _popupIsOpen = value;
                OnPropertyChanged("PopupIsOpen");
            }
        }

        public string PopupMessage
        {
            get { return _popupMessage; }
            set
            {
                _popupMessage = value;
                OnPropertyChanged("PopupMessage");
            }
        }

        public SolidColorBrush PopupBackground
        {
            get { return _popupBackground; }
            set
            {
                _popupBackground = value;
                OnPropertyChanged("PopupBackground");
            }
        }

        public ICommand ValidatePasswordCommand
        {
            get { return _validatePasswordCommand; }
            set
            {
                _validatePasswordCommand = value;
                OnPropertyChanged("ValidatePasswordCommand");
            }
        }

        public ICommand CloseCommand { get; set; }
        public ICommand ClosePasswordModeCommand { get; set; }
        public ICommand ChangeLanguageCommand { get; set; }

        public FlagsViewModel FlagsHandler { get; set; }

        #endregion

        #region events

        public event EventHandler ResetPassword;
        public event EventHandler PasswordIsVisible;

        #endregion

        #region methods

        public ShellViewModel()
        {
            ValidatePasswordCommand = new DelegateCommand(OnPwdValidate);

            IsKeyboardVisible = false;

            ChangeLanguageCommand = new DelegateCommand<object>(OnChangeLanguage);
            CloseCommand = new DelegateCommand(Close);
            ClosePasswordModeCommand = new DelegateCommand(OnClosePassword);
            LauncherViewModel = new MainScreens.LauncherViewModel();
            SettingsViewModel = new SettingsViewModel();
            // After a successful save the settings screen raises CloseSetting, and the handler
            // reloads the configuration and returns to the launcher.
            SettingsViewModel.CloseSetting += SettingsViewModelOnCloseSetting;
            StartScreenViewModel = new StartScreenViewModel();
            StartScreenViewModel.VideoPath = @"C:\ProgramData\Bellabex\LauncherV2\Background 3 Loop.mp4";
            StartScreenViewModel.EnterTouched += OnLauncherEntered;
            Regions = new ObservableCollection<IRegion>
            {
                StartScreenViewModel,
                LauncherViewModel,
                SettingsViewModel
            };

            // The shell starts on the start screen, and the idle timer does nothing while it is
            // the current region.
            CurrentRegion = StartScreenViewModel;
            StartScreenVisible = true;
            WidgetViewModel = new WidgetViewModel();
            MenuViewModel = new MenuViewModel();
            MenuViewModel.MenuTouched += OnMenuTouched;

            // From here on popups, keyboard focus and program start or exit reach the shell
            // through the event aggregator.
            App.EventAggregator.GetEvent<ApplicationEvent>().Subscribe(OnAppEvent);

            App.EventAggregator.GetEvent<KeyboardEvent>().Subscribe(OnFocusChanged);
            App.EventAggregator.GetEvent<PopupEvent>().Subscribe(OnPopupEvent);

            App.VirtualKeyBoardViewModel.EscapePressed += OnEscapePressed;

            GlobalSettings.Instance.PropertyChanged += InstanceOnPropertyChanged;
            FlagsHandler = new FlagsViewModel();

            // Touches the flag of the stored language; any language without a case falls back to
            // the French flag.
            switch (GlobalSettings.Instance.CurrentLanguage)
            {
                case ELanguage.FR:
                    FlagsHandler.FrButton.TouchCommand.Execute(null);
                    break;
                case ELanguage.EN:
                    FlagsHandler.GbButton.TouchCommand.Execute(null);
                    break;
                case ELanguage.ES:
                    FlagsHandler.EsButton.TouchCommand.Execute(null);
                    break;
                default:
                    FlagsHandler.FrButton.TouchCommand.Execute(null);
                    break;
            }

            var idleTimer = new DispatcherTimer();
            idleTimer.Tick += IdleTimerOnTick;
            // The interval starts at zero, so adding two seconds makes it tick every 2 seconds;
            // the idle check can therefore act up to 2 seconds late.
            idleTimer.Interval += new TimeSpan(0, 0, 0, 2);
            idleTimer.Start();

            var workingDirectory = Directory.GetCurrentDirectory();
            // Update application if in ClickOnce
            if (workingDirectory.Contains(Environment.GetEnvironmentVariable("localappdata")))
            {
                // The update check is queued on the dispatcher at Render priority rather than run
                // inside the constructor.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    AutoUpdaterUtils.AutoUpdate(App.UpdateUrl, App.PackageId);
                }));
            }
        }

        /// <summary>
        /// Each popup replaces the message and background of the one shown, and opens it again if
        /// it was closed.
        /// </summary>
        private void OnPopupEvent(PopupEventArgs e)
        {
            PopupIsOpen = true;
            PopupMessage = e.Message;
            PopupBackground = e.Background;

            // Zero or a negative ActiveTime sets no timer: the popup stays open until it is touched.
            if (e.ActiveTime <= 0) return;
            // A one-shot timer: it stops itself on its first tick, so a popup with ActiveTime 3,
            // as sent after a save, closes 3 seconds after it opened.
            var timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, e.ActiveTime);
            timer.Tick += (sender, args) =>
            {
                PopupIsOpen = false;
                timer.Stop();
            };
            timer.Start();
        }

        /// <summary>
        ///     Handle the idle timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void IdleTimerOnTick(object sender, EventArgs eventArgs)
        {
            // Nothing happens while the start screen is the current region, whatever the idle
            // time.
            var idleTimeInfo = IdleTimeDetector.GetIdleTimeInfo();
            if (CurrentRegion is MainScreens.StartScreenViewModel)
                return;

            // Example: with IdleTimer set to 60, the first tick after 60 seconds without input,
            // while neither the start screen nor the settings are shown, closes any running
            // program, hides an open menu, leaves the password mode and returns to the start
            // screen. The settings screen is never left this way, so unsaved settings stay open.
            if (idleTimeInfo.IdleTime.TotalSeconds >= GlobalSettings.Instance.IdleTimer && !StartScreenVisible &&
                !SettingsVisible)
            {
                if (AppLaunched)
                {
                    // Closing through the widget kills the process and publishes a closed
                    // ApplicationEvent, which resets AppLaunched and LockBackground in OnAppEvent.
                    WidgetViewModel.CloseCommand.Execute(null);
                }
                StartScreenVisible = true;

                if (MenuViewModel.MenuVisibility == EVisibility.Visible)
                {
                    MenuViewModel.MenuTouchCommand.Execute(null);
                }

                ClosePasswordModeCommand.Execute(null);
                CurrentRegion = StartScreenViewModel;
                // Drops keyboard focus, queued on the dispatcher, so no field on the screen being
                // left keeps it.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render,
                    new Action(Keyboard.ClearFocus));
            }
        }

        private void OnLauncherEntered(object sender, EventArgs e)
        {
            StartScreenVisible = false;
            SettingsVisible = false;
            CurrentRegion = LauncherViewModel;
        }

        /// <summary>
        /// Runs for a change to any GlobalSettings property, not only the language, and touches the
        /// flag of the current language with the same mapping as the constructor.
        /// </summary>
        private void InstanceOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (GlobalSettings.Instance.CurrentLanguage)
            {
                case ELanguage.FR:
                    FlagsHandler.FrButton.TouchCommand.Execute(null);
                    break;
                case ELanguage.EN:
                    FlagsHandler.GbButton.TouchCommand.Execute(null);
                    break;
                case ELanguage.ES:
                    FlagsHandler.EsButton.TouchCommand.Execute(null);
                    break;
                default:
                    FlagsHandler.FrButton.TouchCommand.Execute(null);
                    break;
            }
        }

        /// <summary>
        ///     Change the application Language
        /// </summary>
        /// <param name="s">targeted language caption</param>
        private void OnChangeLanguage(object s)
        {
            // The parameter must be a string or null; a code other than en, fr or es changes
            // neither the resource culture nor the stored language.
            var language = (string) s;
            switch (language)
            {
                case "en":
                    Resources.Culture = new CultureInfo("en");
                    GlobalSettings.Instance.CurrentLanguage = ELanguage.EN;
                    break;
                case "fr":
                    Resources.Culture = new CultureInfo("fr");
                    GlobalSettings.Instance.CurrentLanguage = ELanguage.FR;
                    break;
                case "es":
                    Resources.Culture = new CultureInfo("es");
                    GlobalSettings.Instance.CurrentLanguage = ELanguage.ES;
                    break;
            }
        }

        /// <summary>
        ///     Close the password mode
        /// </summary>
        private void OnClosePassword()
        {
            HidePasswordMode();
        }

        private void OnEscapePressed()
        {
            IsKeyboardVisible = false;
        }

        /// <summary>
        /// The keyboard shows while a field reports focus and hides when it loses it; Escape hides
        /// it without a focus change.
        /// </summary>
        private void OnFocusChanged(CustomKeyboardEventArgs e)
        {
            IsKeyboardVisible = e.GotFocus;
        }

        /// <summary>
        ///     Action when the setting screen is closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void SettingsViewModelOnCloseSetting(object sender, EventArgs eventArgs)
        {
            // Raised from the save continuation, which already runs on the dispatcher, so this
            // Invoke runs the reload at once; it refills the categories that Save disposed and
            // cleared.
            Application.Current.Dispatcher.Invoke(() =>
            {
                DataWrapper.LoadConfiguration();
            });
            // Writes the bytes of managed memory currently thought allocated.
            Console.WriteLine(GC.GetTotalMemory(false) + " Setting Closed");
            CurrentRegion = LauncherViewModel;
            SettingsVisible = false;
        }

        /// <summary>
        ///     Action on menu button touched
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Action button caption</param>
        private void OnMenuTouched(object sender, EAction e)
        {
            // Every menu action first shows the password mode over a locked background; the action
            // itself is only stored and runs after a correct password.
            LockBackground = true;
            PasswordVisible = true;
            switch (e)
            {
                case EAction.OpenSetting:
                    PasswordAction = () =>
                    {
                        // The typed password is cleared and ResetPassword raised again before the
                        // settings open, so the password field is left empty.
                        PasswordSecureString.Clear();

                        if (ResetPassword != null)
                            ResetPassword(this, new EventArgs());

                        CurrentRegion = SettingsViewModel;
                        SettingsVisible = true;
                    };

                    break;
                case EAction.CloseApp:
                    PasswordAction = () => { CloseCommand.Execute(null); };
                    break;
                case EAction.Reboot:
                    // The Windows shutdown tool: /r restarts and /s powers off, /t 0 with no
                    // delay, /f closing running programs by force.
                    PasswordAction = () => { Process.Start("shutdown", "/r /t 0 /f"); };
                    break;
                case EAction.Shutdown:
                    PasswordAction = () => { Process.Start("shutdown", "/s /t 0 /f"); };
                    break;
            }

            if (PasswordIsVisible != null)
                PasswordIsVisible(this, new EventArgs());
        }

        /// <summary>
        ///     Validate the password given in the password mode
        /// </summary>
        private void OnPwdValidate()
        {
            // The typed password is turned to bytes and compared with the stored
            // GlobalSettings.Instance.Password; on a match the error text is cleared and the
            // password mode hidden before PasswordAction runs, on a mismatch only the error text
            // changes and the mode stays open.
            var typedPassword = PasswordSecureString.ToByteArray();

            if (PasswordHashing.SequenceEquals(typedPassword, GlobalSettings.Instance.Password))
            {
                ErrorMsg = "";
                HidePasswordMode();
                PasswordAction();
            }
            else
                ErrorMsg = Resources.WrongPassword;
        }

        /// <summary>
        ///     Hide the password mode
        /// </summary>
        private void HidePasswordMode()
        {
            // Unlocks the background and hides the password mode; ResetPassword lets listeners
            // clear what was typed.
            LockBackground = false;
            PasswordVisible = false;
            if (ResetPassword != null)
                ResetPassword(this, new EventArgs());
        }

        /// <summary>
        ///     Action when an application is launched or exited
        /// </summary>
        /// <param name="e"></param>
        private void OnAppEvent(ApplicationEventArgs e)
        {
            // A closed event clears both flags. A launch while a program already runs does not
            // start e.App; it only raises the widget's AppLaunched event again to bring the
            // running one forward.
            if (e.Closed)
            {
                AppLaunched = false;
                LockBackground = false;
            }
            else
            {
                if (AppLaunched)
                {
                    WidgetViewModel.BringToFront();
                }
                else
                {
                    // Flags are set before StartApp, since a missing or failing program closes at
                    // once and publishes, on this thread, the closed event that clears them; set
                    // afterwards they would stay set.
                    AppLaunched = true;
                    LockBackground = true;

                    WidgetViewModel.StartApp(e.App);
                }
            }
        }

        /// <summary>
        ///     Load the local configuration of the application
        /// </summary>
        public void Load()
        {
            // Registers the resources before the stored configuration is loaded.
            ResourceManagerService.RegisterManager("Resources", Resources.ResourceManager, true);

            GlobalSettings.Instance.CurrentLanguage = GlobalSettings.Instance.CurrentLanguage;
            DataWrapper.LoadConfiguration();
        }

        private void Close()
        {
            // The launcher is closed and a running program killed before the WPF application shuts
            // down.
            LauncherViewModel.OnClose();
            WidgetViewModel.CloseApp();
            Application.Current.Shutdown();
        }

        #endregion
    }
}
