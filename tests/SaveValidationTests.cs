/*
 * Exercises CanSave on categories and applications, IsAppPathAvailable with an environment
 * variable, and the per-field messages of the models' indexers. Each runs inside a TestData scope
 * whose NewFile creates files that exist.
 */
using System;
using System.IO;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The checks that Save and quit runs on every category and application, and the messages
    /// that mark the editor's fields.
    /// </summary>
    public class SaveValidationTests
    {
        [Fact]
        public void CategoryNeedsANameInEveryAvailableLanguage()
        {
            using (new TestData())
            {
                string error;
                var category = ConfigurationTests.NewCategory("1", "Jeux", "Games");
                Assert.True(category.CanSave(out error));
                // A passing check still sets error, to an empty string.
                Assert.Equal("", error);

                // Making ES available is enough to fail a category that has only FR and EN names.
                GlobalSettings.Instance.AvailableLanguages.Add(ELanguage.ES);
                Assert.False(category.CanSave(out error));
                // The message names the missing language.
                Assert.Equal(string.Format(Resources.CatSave_Error, ELanguage.ES), error);

                // An empty name counts as missing too.
                category.Model.LocalizedName[ELanguage.ES] = "";
                Assert.False(category.CanSave(out error));
            }
        }

        [Fact]
        public void ApplicationNeedsItsTextsAnExistingPictureAndProgram()
        {
            using (var data = new TestData())
            {
                string error;
                var application = ConfigurationTests.NewApplication("a", "Échecs", "Chess", data.NewFile("chess.png"), data.NewFile("chess.exe"));
                Assert.True(application.CanSave(out error));

                // A missing English description fails with the general field message.
                application.Model.LocalizedDescription.Remove(ELanguage.EN);
                Assert.False(application.CanSave(out error));
                Assert.Equal(Resources.AppSave_ErrorField, error);
                // Each failure is undone before the next, so every assert checks a single cause.
                application.Model.LocalizedDescription[ELanguage.EN] = "Chess!";

                // missing.png is never created, so the check fails on a path that does not exist.
                application.Model.PictureLinePath = Path.Combine(data.Folder, "missing.png");
                Assert.False(application.CanSave(out error));
                Assert.Equal(Resources.AppSave_ErrorPicture, error);
                application.Model.PictureLinePath = data.NewFile("chess.png");

                application.Model.AppPath = Path.Combine(data.Folder, "missing.exe");
                Assert.False(application.CanSave(out error));
                Assert.Equal(Resources.AppSave_ErrorExe, error);
            }
        }

        [Fact]
        public void ProgramPathMayStartWithAnEnvironmentVariable()
        {
            using (var data = new TestData())
            {
                data.NewFile("game.exe");
                // Set for this process, so IsAppPathAvailable finds it.
                Environment.SetEnvironmentVariable("LAUNCHER_TEST_PROGRAMS", data.Folder);
                var separator = Path.DirectorySeparatorChar;

                // Expands to the TestData folder plus \game.exe, the file made above.
                Assert.True(DataWrapper.IsAppPathAvailable("%LAUNCHER_TEST_PROGRAMS%" + separator + "game.exe"));
                // The expansion works, but other.exe was never made.
                Assert.False(DataWrapper.IsAppPathAvailable("%LAUNCHER_TEST_PROGRAMS%" + separator + "other.exe"));
                // An unset variable gives false before any file check.
                Assert.False(DataWrapper.IsAppPathAvailable("%LAUNCHER_TEST_UNSET%" + separator + "game.exe"));
            }
        }

        [Fact]
        public void EditorFieldsShowTheirMessage()
        {
            using (var data = new TestData())
            {
                // A new model has every field empty, so each indexed field gives a message.
                var application = new ApplicationModel();
                Assert.Equal(Resources.AppDataVal_Name, application["Name"]);
                Assert.Equal(Resources.AppDataVal_Descr, application["Description"]);
                Assert.Equal(Resources.AppDataVal_Pic, application["PictureLinePath"]);
                Assert.Equal(Resources.AppDataVal_Path, application["AppPath"]);

                application.Name = "Échecs";
                application.Description = "Jeu";
                // Paths to absent files switch the picture and program to their second messages,
                // while the filled texts clear theirs.
                application.PictureLinePath = Path.Combine(data.Folder, "missing.png");
                application.AppPath = Path.Combine(data.Folder, "missing.exe");
                Assert.Null(application["Name"]);
                Assert.Null(application["Description"]);
                Assert.Equal(Resources.AppDataVal_Pic2, application["PictureLinePath"]);
                Assert.Equal(Resources.AppDataVal_Path2, application["AppPath"]);

                application.PictureLinePath = data.NewFile("chess.png");
                application.AppPath = data.NewFile("chess.exe");
                Assert.Null(application["PictureLinePath"]);
                Assert.Null(application["AppPath"]);
                // Error is null once all four fields are valid.
                Assert.Null(application.Error);

                var category = new CategoryModel();
                // CategoryModel checks its Name the same way.
                Assert.Equal(Resources.CatDataVal_Name, category["Name"]);
                category.Name = "Jeux";
                Assert.Null(category["Name"]);
            }
        }
    }
}
