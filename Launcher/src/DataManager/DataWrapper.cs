/*
 * Loads the kiosk configuration into GlobalSettings.Instance and the shared CategoryViewModels
 * list, and writes both back. LoadConfiguration reads Configuration.xml, or the shipped default
 * when the data folder has none. It builds each category from its element and each application
 * from the Application.xml in every subfolder of that category's folder. SaveConfiguration
 * renumbers Order from list positions, writes Configuration.xml, wipes the Categories folder and
 * lets each category save itself, so list edits such as DeleteApplication reach disk only through
 * it. The private helpers come in pairs, WriteLocalized with ReadLocalized and TextElement with
 * the string casts, so whatever is written reads back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Bellabex.LicenseCheck.Rights;
using Launcher.Models;
using Launcher.ViewModels;
using Norbezo.Models;

namespace Launcher.DataManager
{
    /// <summary>
    /// Reads and writes the kiosk's configuration: the settings and the categories in
    /// Configuration.xml, and each application in its own file, Categories\category id\application
    /// folder\Application.xml, under the data folder.
    /// </summary>
    public static class DataWrapper
    {
        private const string ConfigurationFileName = "Configuration.xml";
        private const string ApplicationFileName = "Application.xml";

        /// <summary>
        /// The data folder: LAUNCHER_DATA_FOLDER, else ProgramData\Bellabex\LauncherV2, the folder of
        /// the start-screen video.
        /// </summary>
        public static string DataFolder { get; set; } = Environment.GetEnvironmentVariable("LAUNCHER_DATA_FOLDER")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Bellabex", "LauncherV2");

        /// <summary>
        /// Read when the data folder has no configuration yet; ships beside the program.
        /// </summary>
        public static string DefaultConfigurationPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "DefaultConfiguration.xml"); }
        }

        /// <summary>
        /// Shared list of categories in display order. LoadConfiguration replaces the whole
        /// instance instead of refilling it, so anything still holding the previous collection
        /// keeps the previous categories.
        /// </summary>
        public static ObservableCollection<CategoryViewModel> CategoryViewModels { get; set; } = new ObservableCollection<CategoryViewModel>();

        /// <summary>
        /// The rights of the licence in force; none until a licence check succeeds.
        /// </summary>
        public static LauncherV2Rights LauncherRights { get; set; } = new LauncherV2Rights();

        /// <summary>
        /// No method here sets it, so it stays false until other code does.
        /// </summary>
        public static bool LicenseActive { get; set; }

        /// <summary>
        /// Read and save both derive a category's folder the same way: Categories under DataFolder,
        /// named after the CategoryId.
        /// </summary>
        private static string CategoriesFolder
        {
            get { return Path.Combine(DataFolder, "Categories"); }
        }

        public static void LoadConfiguration()
        {
            // A configuration in the data folder wins. On first start the default is read instead,
            // and nothing is written until SaveConfiguration runs.
            var file = Path.Combine(DataFolder, ConfigurationFileName);
            var configuration = XDocument.Load(File.Exists(file) ? file : DefaultConfigurationPath).Root;

            var settings = configuration.Element("Settings");
            var globalSettings = GlobalSettings.Instance;
            // The password is kept as raw bytes and stored as base64. A missing element reads as
            // an empty string and so gives an empty array.
            globalSettings.Password = Convert.FromBase64String((string)settings.Element("Password") ?? "");
            globalSettings.LogoPath = (string)settings.Element("LogoPath");
            globalSettings.BackgroundPath = (string)settings.Element("BackgroundPath");
            // The int cast throws when IdleTimer is missing, whereas the string casts above give
            // null for a missing element.
            globalSettings.IdleTimer = (int)settings.Element("IdleTimer");
            globalSettings.AvailableLanguages.Clear();
            foreach (var language in settings.Element("AvailableLanguages").Elements("Language"))
                globalSettings.AvailableLanguages.Add(ParseLanguage(language.Value));
            // Enum.Parse throws on a missing or unknown name, so the file must name an ELanguage
            // member exactly, e.g. EN.
            globalSettings.CurrentLanguage = ParseLanguage((string)settings.Element("CurrentLanguage"));

            var categories = new ObservableCollection<CategoryViewModel>();
            var categoriesElement = configuration.Element("Categories");
            if (categoriesElement != null)
            {
                // Sorted by the Order attribute, not by position in the file. OrderBy is stable,
                // so categories with equal Order keep their file order. A category without Order
                // throws.
                foreach (var categoryElement in categoriesElement.Elements("Category").OrderBy(element => (int)element.Attribute("Order")))
                    categories.Add(ReadCategory(categoryElement));
            }
            // Assigned last: if reading throws, the previous categories stay, though the settings
            // above may already have changed.
            CategoryViewModels = categories;
        }

        /// <summary>
        /// Writes the settings and the categories, then each category's applications (through
        /// CategoryViewModel.Save). The files of deleted categories and applications are removed,
        /// since every one is written again.
        /// </summary>
        public static void SaveConfiguration()
        {
            var globalSettings = GlobalSettings.Instance;
            var categoriesElement = new XElement("Categories");
            // Order is rewritten from the list position on every save, so the list as shown
            // becomes the saved order; e.g. [games, tools] writes Order 0 and 1.
            for (var index = 0; index < CategoryViewModels.Count; index++)
            {
                var model = CategoryViewModels[index].Model;
                model.Order = index;
                // Refreshed so that WriteApplicationInfo, which builds its folder from Directory,
                // writes under the current DataFolder and CategoryId.
                model.Directory = Path.Combine(CategoriesFolder, model.CategoryId);
                categoriesElement.Add(new XElement("Category",
                    new XAttribute("Id", model.CategoryId),
                    new XAttribute("Order", model.Order),
                    new XAttribute("IsBellabex", model.IsBellabex),
                    WriteLocalized("Name", model.LocalizedName)));
            }

            // CurrentLanguage and each Language are written as the enum name, which ParseLanguage
            // turns back into the value. A null Password is written as an empty string.
            var configuration = new XDocument(new XElement("Configuration",
                new XElement("Settings",
                    new XElement("Password", Convert.ToBase64String(globalSettings.Password ?? new byte[0])),
                    TextElement("LogoPath", globalSettings.LogoPath),
                    TextElement("BackgroundPath", globalSettings.BackgroundPath),
                    new XElement("IdleTimer", globalSettings.IdleTimer),
                    new XElement("CurrentLanguage", globalSettings.CurrentLanguage),
                    new XElement("AvailableLanguages", globalSettings.AvailableLanguages.Select(language => new XElement("Language", language)))),
                categoriesElement));

            Directory.CreateDirectory(DataFolder);
            configuration.Save(Path.Combine(DataFolder, ConfigurationFileName));

            // The recursive delete happens before any category writes. If a category's Save
            // throws, the categories after it have no files left on disk.
            if (Directory.Exists(CategoriesFolder))
                Directory.Delete(CategoriesFolder, true);
            foreach (var category in CategoryViewModels)
            {
                // Application Order, like category Order, comes from list position and is set
                // before Save writes it.
                for (var index = 0; index < category.Applications.Count; index++)
                    category.Applications[index].Model.Order = index;
                category.Save();
            }
        }

        /// <summary>
        /// Writes one application into its own folder of the category's folder. Entered in
        /// parallel for the applications of a category, so it shares nothing between calls.
        /// </summary>
        public static void WriteApplicationInfo(ApplicationModel application, CategoryModel category)
        {
            // ReadApplication takes NameFolder back from the folder name, so the two must match.
            // CreateDirectory does nothing when the folder exists, and the file is then
            // overwritten.
            var folder = Path.Combine(category.Directory, application.NameFolder);
            Directory.CreateDirectory(folder);
            // The XElement constructor leaves out the null elements from TextElement. The bools
            // are written as true or false, which the bool casts in ReadApplication read back.
            new XElement("Application",
                    new XAttribute("Order", application.Order),
                    WriteLocalized("Name", application.LocalizedName),
                    WriteLocalized("Description", application.LocalizedDescription),
                    TextElement("PictureLinePath", application.PictureLinePath),
                    TextElement("PictureGridPath", application.PictureGridPath),
                    TextElement("AppPath", application.AppPath),
                    TextElement("ProductName", application.ProductName),
                    new XElement("IsClosable", application.IsClosable),
                    new XElement("IsOmnitapps", application.IsOmnitapps),
                    TextElement("OmnitappsConfigurationName", application.OmnitappsConfigurationName),
                    new XElement("IsBellabex", application.IsBellabex))
                .Save(Path.Combine(folder, ApplicationFileName));
        }

        /// <summary>
        /// True when the path names an existing file; a leading %VARIABLE% is expanded as the
        /// launch does it.
        /// </summary>
        public static bool IsAppPathAvailable(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            if (path.Contains("%"))
            {
                // Only the text between the first two % signs is a variable name, and only the
                // text after the second is kept; anything before the first % is dropped. For
                // %LAUNCHER_TEST_PROGRAMS%\game.exe the parts are "", the name and \game.exe. A
                // path with a single % has fewer than three parts and gives false.
                var parts = path.Split('%');
                var variable = parts.Length > 2 ? Environment.GetEnvironmentVariable(parts[1]) : null;
                if (string.IsNullOrEmpty(variable))
                    return false;
                // FullName adds no separator to a folder like F, so the remainder must begin with
                // one: F + \game.exe.
                path = new DirectoryInfo(variable).FullName + parts[2];
            }

            return File.Exists(path);
        }

        /// <summary>
        /// Removes the application from the category that holds it.
        /// </summary>
        public static void DeleteApplication(ApplicationViewModel application)
        {
            // An application found in no category is left as it is.
            var category = CategoryViewModels.FirstOrDefault(item => item.Applications.Contains(application));
            if (category != null)
                DeleteApplication(category, application);
        }

        /// <summary>
        /// Only the lists change here. If the removed application was current, the first remaining
        /// one takes its place, or null when none is left.
        /// </summary>
        public static void DeleteApplication(CategoryViewModel category, ApplicationViewModel application)
        {
            category.Applications.Remove(application);
            if (category.CurrentApplication == application)
                category.CurrentApplication = category.Applications.FirstOrDefault();
        }

        /// <summary>
        /// The Id, Order and IsBellabex attributes are required; their casts throw when one is
        /// missing.
        /// </summary>
        private static CategoryViewModel ReadCategory(XElement categoryElement)
        {
            var category = new CategoryViewModel();
            category.Model.CategoryId = (string)categoryElement.Attribute("Id");
            category.Model.Order = (int)categoryElement.Attribute("Order");
            category.Model.IsBellabex = (bool)categoryElement.Attribute("IsBellabex");
            category.Model.Directory = Path.Combine(CategoriesFolder, category.Model.CategoryId);
            category.GetLocalizedName(categoryElement.Element("Name"));

            // A category without a folder simply has no applications. Every subfolder counts as an
            // application and must hold Application.xml, or XDocument.Load throws.
            if (Directory.Exists(category.Model.Directory))
            {
                var applications = Directory.GetDirectories(category.Model.Directory)
                    .Select(folder => ReadApplication(folder))
                    .OrderBy(application => application.Model.Order);
                foreach (var application in applications)
                    category.Applications.Add(application);
            }
            return category;
        }

        private static ApplicationViewModel ReadApplication(string folder)
        {
            // Text fields left out by TextElement read back as null. The int and bool casts throw
            // if their attribute or element is missing.
            var element = XDocument.Load(Path.Combine(folder, ApplicationFileName)).Root;
            var application = new ApplicationViewModel();
            var model = application.Model;
            model.NameFolder = Path.GetFileName(folder);
            model.Order = (int)element.Attribute("Order");
            model.LocalizedName = ReadLocalized(element.Element("Name"));
            model.LocalizedDescription = ReadLocalized(element.Element("Description"));
            model.PictureLinePath = (string)element.Element("PictureLinePath");
            model.PictureGridPath = (string)element.Element("PictureGridPath");
            model.AppPath = (string)element.Element("AppPath");
            model.ProductName = (string)element.Element("ProductName");
            model.IsClosable = (bool)element.Element("IsClosable");
            model.IsOmnitapps = (bool)element.Element("IsOmnitapps");
            model.OmnitappsConfigurationName = (string)element.Element("OmnitappsConfigurationName");
            model.IsBellabex = (bool)element.Element("IsBellabex");
            return application;
        }

        /// <summary>
        /// One child element per language, named after it (FR, EN...), as GetLocalizedName reads.
        /// </summary>
        private static XElement WriteLocalized(string name, Dictionary<ELanguage, string> texts)
        {
            // Null texts are skipped, so that language is absent after a reload rather than null;
            // an empty string is kept. A null dictionary throws.
            return new XElement(name, texts.Where(text => text.Value != null).Select(text => new XElement(text.Key.ToString(), text.Value)));
        }

        /// <summary>
        /// A text left unset is written as no element, so it reads back as null.
        /// </summary>
        private static XElement TextElement(string name, string value)
        {
            return value == null ? null : new XElement(name, value);
        }

        private static Dictionary<ELanguage, string> ReadLocalized(XElement element)
        {
            // Each child's name is parsed back into the key, e.g. <EN>Games</EN> gives EN → Games.
            // A repeated or unknown language name throws.
            return element.Elements().ToDictionary(text => ParseLanguage(text.Name.LocalName), text => text.Value);
        }

        private static ELanguage ParseLanguage(string language)
        {
            // Case-sensitive: "EN" parses, "en" throws.
            return (ELanguage)Enum.Parse(typeof(ELanguage), language);
        }
    }
}
