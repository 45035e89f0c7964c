using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Bellabex.LicenseCheck;
using Launcher.Events;
using Launcher.Locators;
using Launcher.ViewModels.MainScreens;
using Launcher.Views;
using Microsoft.Practices.Prism.PubSubEvents;
using Norbezo.VirtualKeyboard.ViewModel;

namespace Launcher
{
    /// <summary>
    /// The program's start: loads the configuration, checks the licence once, then shows the
    /// full-screen shell window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The one aggregator through which the view models publish their events.
        /// </summary>
        public static readonly IEventAggregator EventAggregator = new EventAggregator();

        public static readonly VirtualKeyBoardViewModel VirtualKeyBoardViewModel = new VirtualKeyBoardViewModel();

        /// <summary>
        /// Folder or URL of the update source: LAUNCHER_UPDATE_URL, else the Updates folder beside
        /// the program's data.
        /// </summary>
        public static readonly string UpdateUrl = Environment.GetEnvironmentVariable("LAUNCHER_UPDATE_URL")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Bellabex", "LauncherV2", "Updates");

        /// <summary>
        /// Name of the installed package, which is also the name of the program's executable.
        /// </summary>
        public static readonly string PackageId = "Launcher";

        /// <summary>
        /// Distance, in device-independent pixels, under which a touch counts as a tap.
        /// </summary>
        public static readonly double TapTolerance = 10;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var shellViewModel = ((ViewModelLocator)Resources["Locator"]).ShellViewModel;
            shellViewModel.Load();

            ILicenseManagement licenseManagement = shellViewModel.SettingsViewModel.Regions
                .OfType<GeneralSettingViewModel>().SelectMany(general => general.Regions)
                .OfType<ILicenseManagement>().First();
            licenseManagement.CheckLicense();

            // One registration covers every text and password field: the keyboard shows while one
            // of them has the focus.
            foreach (var fieldType in new[] { typeof(TextBox), typeof(PasswordBox) })
            {
                EventManager.RegisterClassHandler(fieldType, UIElement.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnFieldFocusChanged));
                EventManager.RegisterClassHandler(fieldType, UIElement.LostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnFieldFocusChanged));
            }

            MainWindow = new ShellView();
            MainWindow.Show();
        }

        private static void OnFieldFocusChanged(object sender, KeyboardFocusChangedEventArgs e)
        {
            EventAggregator.GetEvent<KeyboardEvent>().Publish(new CustomKeyboardEventArgs
            {
                Sender = sender,
                GotFocus = e.RoutedEvent == UIElement.GotKeyboardFocusEvent
            });
        }
    }
}
