/*
 * Checks an end-to-end update: a one-file release is zipped under a versioned name beside a
 * RELEASES list, and that folder goes to the updater. The test then waits for the shortcut and
 * checks where the program and the shortcut end up.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Norbezo.Utils;
using Squirrel.Shell;
using Xunit;

namespace Launcher.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void NewerReleaseIsInstalledAndTheShortcutPointsAtIt()
        {
            using (var data = new TestData())
            {
                // A random id gives each run its own install folder and shortcut.
                var packageId = "LauncherTest" + Guid.NewGuid().ToString("N");
                var release = Path.Combine(data.Folder, "release");
                Directory.CreateDirectory(release);
                File.WriteAllText(Path.Combine(release, packageId + ".exe"), "program");
                var source = Path.Combine(data.Folder, "source");
                Directory.CreateDirectory(source);
                // Version 1.2.3 in the zip name is what the assertions expect as the app-1.2.3
                // folder.
                ZipFile.CreateFromDirectory(release, Path.Combine(source, packageId + "-1.2.3.zip"));
                File.WriteAllText(Path.Combine(source, "RELEASES"), packageId + "-1.2.3.zip\n");
                var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), packageId);
                var shortcut = root + "\\" + packageId + ".lnk";

                try
                {
                    AutoUpdaterUtils.AutoUpdate(source, packageId);
                    // The update runs in the background: wait until its shortcut can be read.
                    var link = new ShellLink();
                    // At most 100 tries 100 ms apart, about ten seconds; errors from Open are
                    // ignored while the shortcut is still missing.
                    for (var wait = 0; link.Target == null && wait < 100; wait++)
                    {
                        Thread.Sleep(100);
                        try { link.Open(shortcut); }
                        catch (Exception) { }
                    }

                    Assert.True(File.Exists(Path.Combine(root, "app-1.2.3", packageId + ".exe")));
                    Assert.Equal(root + "\\app-1.2.3\\" + packageId + ".exe", link.Target);
                }
                finally
                {
                    // Runs even when an assertion fails, so no install is left behind.
                    if (Directory.Exists(root)) Directory.Delete(root, true);
                    File.Delete(shortcut);
                }
            }
        }
    }
}
