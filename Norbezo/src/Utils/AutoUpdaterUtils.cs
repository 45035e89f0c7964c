/*
 * Updates the installed application through Squirrel and points its shortcut at the new version.
 * AutoUpdate downloads and applies any release from the given URL. Only when a release was
 * installed does it pass the manager's root directory, the new version and the package id to
 * CreateAppDataShortCut. Failures in either step are caught and logged by message only, and
 * because AutoUpdate is async void the caller cannot await it or observe its outcome.
 */
namespace Norbezo.Utils
{
    using System;
    using System.Text;

    using NLog;

    using Squirrel;
    using System.IO;
    using Squirrel.Shell;
    using System.Diagnostics;

    public static class AutoUpdaterUtils
    {
        #region Public Methods and Operators

        public static async void AutoUpdate(string updateUrl, string packageId)
        {
            try
            {
                // The outer try also catches exceptions thrown while constructing or disposing the
                // UpdateManager, which the inner try does not cover.
                using (var mgr = new UpdateManager(updateUrl, packageId))
                {
                    try
                    {
                        var message = new StringBuilder();
                        message.AppendLine("Downloading updates.");
                        // A null release is treated as no update having been applied, and download
                        // progress goes only to Trace.
                        var release = await mgr.UpdateApp(progress => Trace.WriteLine($"Download progress: { progress }"));

                        if (release == null)
                        {
                            message.AppendLine("No updates were found.");
                        }
                        else
                        {
                            message.AppendLine($"Version { release.Version } was installed.");
                            message.AppendLine("Update completed...");
                            CreateAppDataShortCut(mgr.RootAppDirectory, release.Version, packageId);
                            LogManager.GetCurrentClassLogger().Error(message);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.GetCurrentClassLogger().Error(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error(ex.Message);
            }
        }


        public static void CreateAppDataShortCut(string rootAppDirectory, Version version, string packageId)
        {
            // Create Shortcut with correct target
            string exeName = packageId + ".exe";
            // For root C:\X, version 1.2.3 and package Foo, the target is C:\X\app-1.2.3\Foo.exe
            // and the shortcut is C:\X\Foo.lnk.
            var target = rootAppDirectory + "\\app-" + version + "\\" + exeName;

            string shortcutPath = rootAppDirectory + "\\" + packageId + ".lnk";

            ShellLink shortcut;

            // if shortcut exists - delete it because the target could have changed.
            if (File.Exists(shortcutPath))
            {
                // Opening the existing link only probes it: whether it opens or throws, the file
                // is deleted, so a stale or broken shortcut is always replaced.
                try
                {
                    shortcut = new ShellLink();
                    shortcut.Open(shortcutPath);
                    File.Delete(shortcutPath);
                }
                catch (Exception)
                {
                    // Shortcut is probably broken - delete it and create a new one
                    File.Delete(shortcutPath);
                }
            }
            // Create a new shortcut,
            // set its target
            // set its icon
            // and save it.
            shortcut = new ShellLink
            {
                Target = target,
                IconPath = target,
                IconIndex = 0,
                WorkingDirectory = Path.GetDirectoryName(target),
            };
            // Writes the new link to the path cleared above, and icon index 0 selects the first
            // icon embedded in the target executable.
            shortcut.Save(shortcutPath);
        }

        #endregion
    }
}
