/*
 * Wraps a PasswordBox for the locked menu. Each time the text changes, its SecurePassword is
 * copied into an attached property on the box. Callers can focus or clear the inner box through
 * this control. Dispose empties the box's focus visual states and drops the box reference.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using Norbezo.Utils;

namespace Norbezo.View.LockedMenu
{
    /// <summary>
    /// Interaction logic for PasswordBoxKeyboard.xaml
    /// </summary>
    public partial class PasswordBoxKeyboard : IDisposable
    {
        /// <summary>
        /// Starts as null. Nothing in this class writes it.
        /// </summary>
        public static readonly DependencyProperty PasswordSecureStringProperty =
            DependencyProperty.Register("PasswordSecureString", typeof (SecureString), typeof (PasswordBoxKeyboard), new PropertyMetadata(null));

        public SecureString PasswordSecureString
        {
            get { return (SecureString) this.GetValue(PasswordSecureStringProperty); }
            set { this.SetValue(PasswordSecureStringProperty, value); }
        }

        public PasswordBoxKeyboard()
        {
            // Unloading does not dispose: a view switched away and back loads the same box again.
            this.InitializeComponent();
        }

        ~PasswordBoxKeyboard() {
            Dispose();
        }

        public void Focus()
        {
            this.PasswordBox.Focus();
            // Forces the focused look with transitions so the box appears active even before a
            // focus event updates its state.
            VisualStateManager.GoToElementState(PasswordBox, "GotKeyboardFocus", true);
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                // Handles only events raised by a PasswordBox. The current SecurePassword goes
                // into the attached EncryptedPassword property, where bindings can read it.
                AttachedProperties.PasswordBoxAttachedProperties.SetEncryptedPassword(passwordBox, passwordBox.SecurePassword);
            }
        }

        public void ResetPassword()
        {
            // Setting Password raises PasswordChanged, so OnPasswordChanged then pushes the
            // emptied SecurePassword into the attached property.
            this.PasswordBox.Password = "";
        }

        public void Dispose() {
            // Cleanup runs only when called on the dispatcher's own thread. There Invoke executes
            // the lambda synchronously.
            if (Dispatcher.CheckAccess()) {
                Dispatcher.Invoke(() => {
                                      this.PasswordBoxStatesFocus.States.Clear();
                                      this.PasswordBox = null;
                                  });
            }
        }
    }
}
