using System;
using System.Windows;
using Launcher.ViewModels;

namespace Launcher.Views
{
    /// <summary>
    /// Small top-right window of the launched program's widget: shows its close button while a
    /// closable program runs, above the program.
    /// </summary>
    public partial class WidgetView : Window
    {
        public WidgetView(WidgetViewModel widgetViewModel)
        {
            InitializeComponent();
            DataContext = widgetViewModel;
            Left = SystemParameters.PrimaryScreenWidth - Width;

            // A program's exit is reported on a worker thread, so both handlers run on the UI thread.
            widgetViewModel.AppLaunched += (sender, e) => Dispatcher.BeginInvoke(new Action(() =>
            {
                if (widgetViewModel.CloseButtonVisible)
                    Show();
            }));
            widgetViewModel.CloseAppEvent += (sender, e) => Dispatcher.BeginInvoke(new Action(Hide));
        }
    }
}
