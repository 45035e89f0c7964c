using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Threading;
using Norbezo.ViewModels;
using Launcher.Events;
using Launcher.Models;
using Launcher.ViewModels.MainScreens;
using Microsoft.Practices.Prism.Commands;
using NLog;

namespace Launcher.ViewModels
{
    /// <summary>
    /// Runs one external program at a time and restores the export folder it renamed once that
    /// program ends.
    /// </summary>
    public class WidgetViewModel : BaseViewModel
    {
        #region attributes

        public Process CurrentProcess;
        private bool _isOmnitapps;
        private bool _closeButtonVisible;

        #endregion

        #region properties

        public bool CloseButtonVisible
        {
            get { return _closeButtonVisible; }
            set
            {
                _closeButtonVisible = value;
                OnPropertyChanged("CloseButtonVisible");
            }
        }

        public ICommand CloseCommand { get; set; }
        private string _omnitappsConfigurationName;

        #endregion

        #region Events

        public event EventHandler AppLaunched;
        public event EventHandler CloseAppEvent;

        #endregion

        #region methods

        public WidgetViewModel()
        {
            CloseCommand = new DelegateCommand(OnClose);
        }

        private void OnClose()
        {
            CloseApp();
        }

        /// <summary>
        ///     Start an application
        /// </summary>
        /// <param name="appModel"></param>
        public void StartApp(ApplicationModel appModel)
        {
            var filePath = appModel.AppPath;

            // Handles a path that starts with one environment variable, like "%A%\x.exe": the text
            // between the first two percent signs is resolved and the rest is appended. An undefined
            // variable leaves the path as it is, so no file is found below.
            if (filePath.Contains("%") && Environment.GetEnvironmentVariable(filePath.Split('%')[1]) != null)
            {
                var parts = filePath.Split('%');
                filePath = new DirectoryInfo(Environment.GetEnvironmentVariable(parts[1])).FullName + parts[2];
            }

            var process = new Process
            {
                StartInfo =
                {
                    FileName = filePath,
                    WorkingDirectory = Path.GetDirectoryName(filePath),
                    UseShellExecute = true
                }
            };

            // A missing file, or a start that fails, closes at once, so the shell clears AppLaunched
            // and the lock it set for the launch.
            if (File.Exists(process.StartInfo.FileName))
            {
                //rename export folder if starting omnitapps
                if (appModel.IsOmnitapps)
                {
                    //Temporare Omnitapps export folder
                    var path = Path.Combine(Environment.ExpandEnvironmentVariables("%userprofile%"),
                        @"Documents\Omnitapps");
                    // The export folder gets a "z" prefix while the program runs; CloseApp renames
                    // it back using the saved configuration name.
                    if (Directory.Exists(path + "\\" + appModel.OmnitappsConfigurationName + " - export"))
                    {
                        Directory.Move(path + "\\" + appModel.OmnitappsConfigurationName + " - export",
                            path + "\\z" + appModel.OmnitappsConfigurationName + " - export");
                    }
                    _isOmnitapps = true;
                    _omnitappsConfigurationName = appModel.OmnitappsConfigurationName;
                }
                try
                {
                    CloseButtonVisible = appModel.IsClosable;
                    process.Start();
                    CurrentProcess = process;
                    // Exited fires on a thread-pool thread, so CloseApp and the event it publishes
                    // may run off the UI thread.
                    CurrentProcess.EnableRaisingEvents = true;
                    CurrentProcess.Exited += OnAppClosed;
                    if (AppLaunched != null)
                        AppLaunched(this, new EventArgs());

                           }
                catch (Exception ex)
                {
                    LogManager.GetCurrentClassLogger().Debug(ex);
                    CloseApp();
                }
            }
            else
                CloseApp();
        }

        private void OnAppClosed(object sender, EventArgs e)
        {
            CloseApp();
        }


        /// <summary>
        /// Run by the close button and, on a pool thread, by the program's exit: one call at a time,
        /// so the second finds the process and the export folder already handled.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void CloseApp()
        {
            if (CurrentProcess != null)
            {
                // Closing kills the process if it is still running; the handler is detached first,
                // so the later Exited call does not run CloseApp twice.
                if (!CurrentProcess.HasExited) CurrentProcess.Kill();
                CurrentProcess.Exited -= OnAppClosed;
                CurrentProcess.Dispose();
                CurrentProcess = null;
                if (CloseAppEvent != null)
                    CloseAppEvent(this, new EventArgs());
            }

            if (_isOmnitapps)
            {
                var path = Path.Combine(Environment.ExpandEnvironmentVariables("%userprofile%"), @"Documents\Omnitapps");
                if (Directory.Exists(path + "\\" + "z" + _omnitappsConfigurationName + " - export"))
                {
                    Directory.Move(path + "\\" + "z" + _omnitappsConfigurationName + " - export",
                        path + "\\" + _omnitappsConfigurationName + " - export");
                }

                _isOmnitapps = false;
                _omnitappsConfigurationName = "";
            }

            // Published on every call, even when no process was running, so the shell always
            // clears AppLaunched and the background lock.
            App.EventAggregator.GetEvent<ApplicationEvent>()
                .Publish(new ApplicationEventArgs {Sender = this, Closed = true});
        }

        /// <summary>
        ///     Bring the application to the front
        /// </summary>
        public void BringToFront()
        {
            if (AppLaunched != null)
                AppLaunched(this, new EventArgs());
        }

        #endregion
    }
}
