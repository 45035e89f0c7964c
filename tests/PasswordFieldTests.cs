/*
 * Stores the password 1234, then takes one InterfaceScreenViewModel from empty fields to a
 * mistyped confirmation to a matching one, reading each field's message through the screen's
 * string indexer; TestData wraps the run so the settings use a fresh temporary data folder.
 */
using Launcher.DataManager;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Norbezo.Extensions;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The messages of the interface settings' password fields: none until validation is asked.
    /// </summary>
    public class PasswordFieldTests
    {
        [Fact]
        public void EachMistakeHasItsMessage()
        {
            using (new TestData())
            {
                // The old-password field is checked against this stored byte array, so 1234 is the
                // only old password that clears its message.
                GlobalSettings.Instance.Password = "1234".ToSecureString().ToByteArray();
                var screen = new InterfaceScreenViewModel();
                Assert.Null(screen["OldPass"]);
                Assert.Null(screen["ConfPass"]);

                screen.AskForValidation = true;

                // Empty fields: the old password then also fails to match the stored one.
                Assert.Equal(Resources.Save_ErrorOldPass, screen["OldPass"]);
                Assert.Equal(Resources.PwdDataVal_NewPass, screen["NewPass"]);
                Assert.Equal(Resources.PwdDataVal_ConfPass, screen["ConfPass"]);

                screen.OldPass = "1234".ToSecureString();
                screen.NewPass = "5678".ToSecureString();
                // 5679 differs from the new password 5678 only in its last digit, so ConfPass now
                // gets the mismatch message instead of the empty-field one.
                screen.ConfPass = "5679".ToSecureString();
                Assert.Null(screen["OldPass"]);
                Assert.Null(screen["NewPass"]);
                Assert.Equal(Resources.PwdDataVal_ConfPass2, screen["ConfPass"]);

                screen.ConfPass = "5678".ToSecureString();
                Assert.Null(screen["ConfPass"]);
            }
        }
    }
}
