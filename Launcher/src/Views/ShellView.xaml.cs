using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Launcher.ViewModels;

namespace Launcher.Views
{
    /// <summary>
    /// Interaction logic for ShellView.xaml: the full-screen kiosk window.
    /// </summary>
    public partial class ShellView : Window
    {
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public ShellViewModel ViewModel
        {
            get { return DataContext as ShellViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        public ShellView()
        {
            InitializeComponent();

            ViewModel.ResetPassword += (sender, e) => PasswordBox.ResetPassword();
            ViewModel.PasswordIsVisible += (sender, e) => PasswordBox.Focus();

            // A program's exit is reported on a worker thread, so both handlers run on the UI thread.
            ViewModel.WidgetViewModel.AppLaunched += (sender, e) => Dispatcher.BeginInvoke(new Action(BringProgramToFront));
            ViewModel.WidgetViewModel.CloseAppEvent += (sender, e) => Dispatcher.BeginInvoke(new Action(() => Activate()));

            var widgetView = new WidgetView(ViewModel.WidgetViewModel);
            Closed += (sender, e) => widgetView.Close();
        }

        /// <summary>
        /// Puts the launched program's main window in front of the kiosk window.
        /// </summary>
        private void BringProgramToFront()
        {
            Topmost = false;
            var process = ViewModel.WidgetViewModel.CurrentProcess;
            if (process != null && process.MainWindowHandle != IntPtr.Zero)
                SetForegroundWindow(process.MainWindowHandle);
        }

        /// <summary>
        /// A touch on the popup closes it, also the one without ActiveTime that no timer closes.
        /// </summary>
        private void Popup_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ViewModel.PopupIsOpen = false;
        }
    }
}
