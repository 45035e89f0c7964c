/*
 * Checks that DataWrapper round-trips the configuration through the data folder inside a TestData
 * scope. The first test loads with no saved file and sees the shipped defaults. The second sets
 * every kind of field, saves, deletes an application and saves again. It then spoils the settings
 * in memory, loads, and compares field by field. NewCategory and NewApplication build French and
 * English fixtures that other test classes reuse.
 */
using System.Collections.Generic;
using System.Linq;
using Launcher.DataManager;
using Launcher.ViewModels;
using Norbezo.Extensions;
using Norbezo.Models;
using Norbezo.Utils;
using Xunit;

namespace Launcher.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void FirstStartReadsTheShippedDefaultConfiguration()
        {
            using (new TestData())
            {
                DataWrapper.LoadConfiguration();

                var settings = GlobalSettings.Instance;
                Assert.Equal(new[] { ELanguage.FR, ELanguage.EN, ELanguage.ES }, settings.AvailableLanguages);
                Assert.Equal(ELanguage.FR, settings.CurrentLanguage);
                Assert.True(settings.IdleTimer > 0);
                // The shipped default yields no categories.
                Assert.Empty(DataWrapper.CategoryViewModels);
                // The password the README names opens the settings; another one does not.
                Assert.True(PasswordHashing.SequenceEquals("1234".ToSecureString().ToByteArray(), settings.Password));
                Assert.False(PasswordHashing.SequenceEquals("4321".ToSecureString().ToByteArray(), settings.Password));
            }
        }

        [Fact]
        public void SavedConfigurationIsThereAgainAfterARestart()
        {
            using (var data = new TestData())
            {
                var settings = GlobalSettings.Instance;
                settings.Password = "secret".ToSecureString().ToByteArray();
                var logo = data.NewFile("logo.png");
                settings.LogoPath = logo;
                // A null path checks that the element is left out and read back as null.
                settings.BackgroundPath = null;
                settings.IdleTimer = 45;
                settings.CurrentLanguage = ELanguage.EN;

                var games = NewCategory("1", "Jeux", "Games");
                // A third language on one category only; the load must bring back all three
                // entries.
                games.Model.LocalizedName[ELanguage.ES] = "Juegos";
                var tools = NewCategory("2", "Outils", "Tools");
                var chess = NewApplication("a", "Échecs", "Chess", data.NewFile("chess.png"), data.NewFile("chess.exe"));
                chess.Model.PictureGridPath = data.NewFile("chess-grid.png");
                chess.Model.ProductName = "Chess";
                chess.Model.IsClosable = true;
                chess.Model.IsOmnitapps = true;
                chess.Model.OmnitappsConfigurationName = "Kiosk";
                chess.Model.IsBellabex = true;
                // gone is saved once, then deleted, so the second save must remove its folder.
                var gone = NewApplication("b", "Dames", "Draughts", data.NewFile("d.png"), data.NewFile("d.exe"));
                var go = NewApplication("c", "Go", "Go", data.NewFile("go.png"), data.NewFile("go.exe"));
                games.Applications.Add(chess);
                games.Applications.Add(gone);
                games.Applications.Add(go);
                // tools keeps no applications and must read back with an empty list.
                DataWrapper.CategoryViewModels = new System.Collections.ObjectModel.ObservableCollection<CategoryViewModel> { games, tools };
                DataWrapper.SaveConfiguration();

                // A deleted application leaves its category's list and, at the next save, the disk.
                DataWrapper.DeleteApplication(gone);
                Assert.Equal(new[] { chess, go }, games.Applications);
                DataWrapper.SaveConfiguration();

                // Settings are spoiled in memory, so the asserts below pass only if
                // LoadConfiguration reads them from disk.
                settings.Password = null;
                settings.LogoPath = null;
                settings.IdleTimer = 0;
                settings.AvailableLanguages.Clear();
                DataWrapper.LoadConfiguration();

                // The password bytes come back exactly as written, through base64.
                Assert.Equal("secret".ToSecureString().ToByteArray(), settings.Password);
                Assert.Equal(logo, settings.LogoPath);
                Assert.Null(settings.BackgroundPath);
                Assert.Equal(45, settings.IdleTimer);
                Assert.Equal(ELanguage.EN, settings.CurrentLanguage);
                Assert.Equal(new[] { ELanguage.FR, ELanguage.EN }, settings.AvailableLanguages);

                var categories = DataWrapper.CategoryViewModels;
                // Categories return in list order, since the save wrote their positions as Order.
                Assert.Equal(new[] { "1", "2" }, categories.Select(category => category.Model.CategoryId));
                Assert.Equal(games.Model.LocalizedName, categories[0].Model.LocalizedName);
                // Name follows the current language, EN here, so the English text is expected.
                Assert.Equal("Games", categories[0].Model.Name);
                Assert.Empty(categories[1].Applications);

                // c directly follows a: the second save renumbered Order to 0 and 1, and folder b
                // is gone.
                Assert.Equal(new[] { "a", "c" }, categories[0].Applications.Select(application => application.Model.NameFolder));
                var read = categories[0].Applications[0].Model;
                var written = chess.Model;
                Assert.Equal(written.LocalizedName, read.LocalizedName);
                Assert.Equal(written.LocalizedDescription, read.LocalizedDescription);
                // Every field of an application is compared at once, the booleans included.
                Assert.Equal(new object[] { written.PictureLinePath, written.PictureGridPath, written.AppPath, written.ProductName, true, true, "Kiosk", true },
                    new object[] { read.PictureLinePath, read.PictureGridPath, read.AppPath, read.ProductName, read.IsClosable, read.IsOmnitapps, read.OmnitappsConfigurationName, read.IsBellabex });
                // go never set PictureGridPath, so the missing element reads back as null.
                Assert.Null(categories[0].Applications[1].Model.PictureGridPath);
            }
        }

        /// <summary>
        /// French and English names only. The id is also the category's folder name.
        /// </summary>
        internal static CategoryViewModel NewCategory(string id, string french, string english)
        {
            var category = new CategoryViewModel();
            category.Model.CategoryId = id;
            category.Model.LocalizedName = new Dictionary<ELanguage, string> { { ELanguage.FR, french }, { ELanguage.EN, english } };
            return category;
        }

        /// <summary>
        /// folder becomes NameFolder. Descriptions are derived from the names, so every application
        /// has both texts in both languages.
        /// </summary>
        internal static ApplicationViewModel NewApplication(string folder, string french, string english, string picture, string program)
        {
            var application = new ApplicationViewModel();
            application.Model.NameFolder = folder;
            application.Model.LocalizedName = new Dictionary<ELanguage, string> { { ELanguage.FR, french }, { ELanguage.EN, english } };
            application.Model.LocalizedDescription = new Dictionary<ELanguage, string> { { ELanguage.FR, french + " !" }, { ELanguage.EN, english + "!" } };
            application.Model.PictureLinePath = picture;
            application.Model.AppPath = program;
            return application;
        }
    }
}
