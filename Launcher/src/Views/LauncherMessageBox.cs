/*
 * Shows a modal message box owned by the main window and returns the button the user chose.
 */
using System.Windows;
using Launcher.Properties;
using Norbezo.UiElements;

namespace Launcher.Views
{
    /// <summary>
    /// Asks a question in the library's message box, with the buttons in the current language.
    /// </summary>
    public static class LauncherMessageBox
    {
        public static MessageBoxResult Show(string message, string title, MessageBoxButton buttons)
        {
            var messageBox = new BellatixMessageBox(title, message, null, buttons);
            // The keys are set on this box's own Resources, so the captions apply to this box
            // alone.
            messageBox.Resources["MessageBox_Yes"] = Resources.MessageBox_Yes;
            messageBox.Resources["MessageBox_No"] = Resources.MessageBox_No;
            messageBox.Resources["MessageBox_Ok"] = Resources.MessageBox_Ok;
            messageBox.Resources["MessageBox_Cancel"] = Resources.MessageBox_Cancel;
            messageBox.Resources["MessageBox_Close"] = Resources.MessageBox_Close;
            messageBox.Resources["MessageBox_Detail"] = Resources.MessageBox_Detail;
            messageBox.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the box closes, so Result already holds the chosen button
            // when it is read.
            messageBox.ShowDialog();
            return messageBox.Result;
        }
    }
}
