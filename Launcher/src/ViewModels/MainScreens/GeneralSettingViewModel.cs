/*
 * Holds the general settings screen as a container of two sub-regions, interface and account, with
 * the interface region shown first. Its title follows locale changes, and Save passes on only to
 * the interface region.
 */
using System.Collections.ObjectModel;
using Norbezo.Localization;
using Norbezo.ViewModels;
using Launcher.Models;
using Launcher.Properties;

namespace Launcher.ViewModels.MainScreens
{
    public class GeneralSettingViewModel : BaseViewModel, IContainer, IRegion
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }


        public GeneralSettingViewModel()
        {
            // The order matters, because Save looks only at Regions[0] for the interface screen.
            Regions = new ObservableCollection<IRegion>(){new InterfaceScreenViewModel(),new AccountScreenViewModel()};
            CurrentRegion = Regions[0];
            Name = Resources.Settings_General.ToUpper(); 
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Resources.Settings_General.ToUpper(); 
        }

        private IRegion _currentRegion;

        public IRegion CurrentRegion
        {
            get
            {
                return _currentRegion;
            }
            set
            {
                _currentRegion = value;
                OnPropertyChanged("CurrentRegion");
            }
        }
        public ObservableCollection<IRegion> Regions { get; set; }
        /// <summary>
        /// Saves only when the first region is an InterfaceScreenViewModel; the account region has
        /// no save step here.
        /// </summary>
        public void Save()
        {
            if (Regions[0] is InterfaceScreenViewModel)
            {
                (Regions[0] as InterfaceScreenViewModel).Save();
            }
        }
    }
}
