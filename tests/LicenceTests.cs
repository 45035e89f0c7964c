/*
 * Drives AccountScreenViewModel through the licence check and the key panel. It checks the rights
 * and flags left in DataWrapper and the texts left on screen.
 */
using Launcher.DataManager;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The licence server stand-in refuses every request, so the kiosk stays in demo mode.
    /// </summary>
    public class LicenceTests
    {
        [Fact]
        public void StartCheckLeavesTheDemoWithNoRights()
        {
            using (new TestData())
            {
                var account = new AccountScreenViewModel();
                // Both tests start from the state CheckLicense leaves.
                account.CheckLicense();

                Assert.False(DataWrapper.LicenseActive);
                Assert.Equal(0, DataWrapper.LauncherRights.RightDetail.ProgramLimit);
                Assert.Equal(0, DataWrapper.LauncherRights.RightDetail.CategoryLimit);
                // Each text is compared with its resource, so the test holds in every language.
                Assert.Equal(Resources.Licence_Inactif, account.LicenseStatus);
                Assert.Equal(Resources.Licence_Demo, account.LicenseKey);
                Assert.Equal(Resources.Bouton_Licence_Save, account.ButtonContent);
                Assert.Equal(Resources.Bouton_Licence_Val, account.ValidContent);
                Assert.Equal(Resources.Bouton_Licence_Dem, account.CancelContent);
                Assert.False(account.LicenceVisible);
            }
        }

        [Fact]
        public void TypedKeyIsRefusedWithItsMessage()
        {
            using (new TestData())
            {
                var account = new AccountScreenViewModel();
                account.CheckLicense();

                // Opening the key panel empties the key field, which showed the demo text.
                account.LicenceCommand.Execute(null);
                Assert.True(account.LicenceVisible);
                Assert.Equal("", account.LicenseKey);

                // An empty key and a typed key fail with different messages.
                account.LicValCommand.Execute(null);
                Assert.Equal(Resources.Licence_Error1, account.LicenseStatus);

                account.LicenseKey = "ABCD-EFGH-IJKL";
                account.LicValCommand.Execute(null);
                Assert.Equal(Resources.Licence_ErrorLogToWebsite, account.LicenseStatus);
                // A refused key leaves the licence inactive.
                Assert.False(DataWrapper.LicenseActive);

                // Back to demo closes the key panel.
                account.LicDemCommand.Execute(null);
                Assert.False(account.LicenceVisible);
                Assert.Equal(Resources.Licence_Inactif, account.LicenseStatus);
            }
        }
    }
}
