using System;
using System.IO;
using Launcher.DataManager;
using Norbezo.Models;
using Xunit;

// Every test shares the program's static settings, so none run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// Points the program's data folder at a new temporary folder, and gives files to name as
    /// pictures and programs.
    /// </summary>
    public sealed class TestData : IDisposable
    {
        public TestData()
        {
            Folder = Path.Combine(Path.GetTempPath(), "launcher-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            DataWrapper.DataFolder = Path.Combine(Folder, "data");
            GlobalSettings.Instance.AvailableLanguages.Clear();
            GlobalSettings.Instance.AvailableLanguages.Add(ELanguage.FR);
            GlobalSettings.Instance.AvailableLanguages.Add(ELanguage.EN);
            GlobalSettings.Instance.CurrentLanguage = ELanguage.FR;
        }

        public string Folder { get; private set; }

        public string NewFile(string name)
        {
            var path = Path.Combine(Folder, name);
            File.WriteAllText(path, "x");
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
