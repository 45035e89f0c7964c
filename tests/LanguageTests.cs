/*
 * Checks that a language change on GlobalSettings.Instance reaches models and screens. It also
 * checks that the flag buttons mark only the last one touched, and that the interface screen's
 * toggles add and remove available languages.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Launcher.ViewModels.UiElements;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void NamesAndTextsFollowTheLanguage()
        {
            using (new TestData())
            {
                var category = new CategoryModel();
                category.LocalizedName = new Dictionary<ELanguage, string> { { ELanguage.FR, "Jeux" }, { ELanguage.EN, "Games" } };
                category.Initialize();
                var changed = new List<string>();
                // Attached after Initialize, so changed records only what the language switch
                // raises.
                category.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                var account = new AccountScreenViewModel();
                // Read in French first, to prove that the switch changes it.
                var french = account.Name;
                Assert.Equal("Jeux", category.Name);

                // Only the setting changes; nothing is called on the category or the screen.
                GlobalSettings.Instance.CurrentLanguage = ELanguage.EN;

                Assert.Equal("Games", category.Name);
                Assert.Contains("Name", changed);
                Assert.Equal(Resources.Settings_Compte.ToUpper(), account.Name);
                Assert.NotEqual(french, account.Name);
                category.Dispose();
            }
        }

        [Fact]
        public void TouchedFlagIsTheOnlyOneMarked()
        {
            var flags = new FlagsViewModel();

            flags.FrButton.TouchCommand.Execute(null);
            Assert.Equal(new[] { EButtonState.Click, EButtonState.Default, EButtonState.Default },
                new[] { flags.FrButton.ButtonState, flags.GbButton.ButtonState, flags.EsButton.ButtonState });

            // Touching ES puts FR back to Default.
            flags.EsButton.TouchCommand.Execute(null);
            Assert.Equal(new[] { EButtonState.Default, EButtonState.Default, EButtonState.Click },
                new[] { flags.FrButton.ButtonState, flags.GbButton.ButtonState, flags.EsButton.ButtonState });
        }

        [Fact]
        public void LanguageTogglesChangeTheAvailableLanguages()
        {
            using (new TestData())
            {
                var settings = GlobalSettings.Instance;
                var screen = new InterfaceScreenViewModel();

                // Each command toggles one language. ES was absent, so it is added at the end.
                screen.LanguageTouchedCommand.Execute(ELanguage.ES);
                Assert.Equal(new[] { ELanguage.FR, ELanguage.EN, ELanguage.ES }, settings.AvailableLanguages);

                // Removing the language in use switches to the first one left.
                screen.LanguageTouchedCommand.Execute(ELanguage.FR);
                Assert.Equal(new[] { ELanguage.EN, ELanguage.ES }, settings.AvailableLanguages);
                Assert.Equal(ELanguage.EN, settings.CurrentLanguage);

                // Removing every language is allowed and leaves CurrentLanguage on EN.
                screen.LanguageTouchedCommand.Execute(ELanguage.EN);
                screen.LanguageTouchedCommand.Execute(ELanguage.ES);
                Assert.Empty(settings.AvailableLanguages);
                Assert.Equal(ELanguage.EN, settings.CurrentLanguage);
            }
        }
    }
}
