using Launcher.ViewModels;

namespace Launcher.Locators
{
    /// <summary>
    /// Declared in App.xaml's resources: hands the one ShellViewModel to the main window and to
    /// the start-up code.
    /// </summary>
    public class ViewModelLocator
    {
        private ShellViewModel _shellViewModel;

        public ShellViewModel ShellViewModel
        {
            get { return _shellViewModel ?? (_shellViewModel = new ShellViewModel()); }
        }
    }
}
