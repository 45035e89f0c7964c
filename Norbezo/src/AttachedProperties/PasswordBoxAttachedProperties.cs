using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Norbezo.AttachedProperties
{
    /// <summary>
    /// PasswordBox.SecurePassword cannot be bound, so its value is copied into this attached
    /// property, which binds two-way by default.
    /// </summary>
    public static class PasswordBoxAttachedProperties
    {
        public static readonly DependencyProperty EncryptedPasswordProperty = DependencyProperty.RegisterAttached(
            "EncryptedPassword", typeof(SecureString), typeof(PasswordBoxAttachedProperties),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static SecureString GetEncryptedPassword(PasswordBox passwordBox)
        {
            return (SecureString)passwordBox.GetValue(EncryptedPasswordProperty);
        }

        public static void SetEncryptedPassword(PasswordBox passwordBox, SecureString value)
        {
            passwordBox.SetValue(EncryptedPasswordProperty, value);
        }
    }
}
