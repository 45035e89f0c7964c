using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace Norbezo.Localization
{
    /// <summary>
    /// Holds the program's resource managers by name and switches the interface culture, telling
    /// every listener through LocaleChanged so that it reloads its texts.
    /// </summary>
    public static class ResourceManagerService
    {
        private static readonly Dictionary<string, ResourceManager> Managers = new Dictionary<string, ResourceManager>();

        public static event LocaleChangedEventHandler LocaleChanged;

        /// <summary>
        /// Registers (or replaces) a manager under its name; with refresh, listeners reload their
        /// texts from it at once.
        /// </summary>
        public static void RegisterManager(string managerName, ResourceManager manager, bool refresh)
        {
            lock (Managers)
            {
                Managers[managerName] = manager;
            }

            if (refresh)
                ChangeLocale(CultureInfo.CurrentUICulture.Name);
        }

        /// <summary>
        /// Sets the UI culture of this thread and of threads started later, e.g. "fr" or "en",
        /// then raises LocaleChanged.
        /// </summary>
        public static void ChangeLocale(string newLocaleName)
        {
            var culture = new CultureInfo(newLocaleName);
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            lock (Managers)
            {
                // Frees the sets cached for the previous culture; the next lookup loads the new one.
                foreach (var manager in Managers.Values)
                    manager.ReleaseAllResources();
            }

            var handler = LocaleChanged;
            if (handler != null)
                handler(null, new LocaleChangedEventArgs(culture));
        }
    }
}
