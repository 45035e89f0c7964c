/*
 * Drives the licence panel of the account settings screen: it checks, activates and releases a
 * licence through LicenseManager and shows the outcome as localized text. CheckLicense and
 * SubscribeLicense lead to SetFullVersion on success, which stores the rights in DataWrapper and
 * points the two panel commands at unsubscribe and cancel. The demo path, SetDemoVersion, points
 * them at validate and demo instead. DataWrapper.LicenseActive is the shared flag these methods
 * set and that OnLocaleChanged and OnLicense read, and the key itself is saved and read back
 * encrypted through Utils.
 */
using Bellabex.LicenseCheck;
using Bellabex.LicenseCheck.Models;
using Bellabex.LicenseCheck.Rights;
using Microsoft.Practices.Prism.Commands;
using Norbezo.Localization;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Locators;
using Launcher.Models;
using Launcher.ViewModels.UiElements;
using Launcher.Views;
using System.Windows.Input;

namespace Launcher.ViewModels.MainScreens
{
    public class AccountScreenViewModel : BaseViewModel,IRegion, ILicenseManagement
    {
        private string _licenseStatus;
        private string _licenseKey;
        private string _buttonContent;
        private string _validContent;
        private string _cancelContent;
        /// <summary>
        /// Whether the key entry panel is shown; OnLicense opens it, while SetDemoVersion,
        /// SetFullVersion, LicOnCancel and LicOnDemo close it.
        /// </summary>
        private bool _licenceVisible;

        private string _name;
        /// <summary>
        /// Bound to one panel button whose action depends on the mode: SetDemoVersion sets it to
        /// validation and SetFullVersion to unsubscribing. Both commands stay null until one of
        /// those two methods runs.
        /// </summary>
        private ICommand _licValCommand;
        private ICommand _licDemCommand;

        public string LicenseStatus
        {
            get { return _licenseStatus; }
            set
            {
                _licenseStatus = value;
                OnPropertyChanged("LicenseStatus");
            }
        }

        public string LicenseKey
        {
            get { return _licenseKey; }
            set
            {
                _licenseKey = value;
                OnPropertyChanged("LicenseKey");
            }
        }

        public bool LicenseActive { get; set; }
        /// <summary>
        /// Set once in the constructor to OnLicense, which opens the panel.
        /// </summary>
        public ICommand LicenceCommand { get; set; }

        public string ButtonContent
        {
            get { return _buttonContent; }
            set
            {
                _buttonContent = value;
                OnPropertyChanged("ButtonContent");
            }
        }

        public string ValidContent
        {
            get { return _validContent; }
            set
            {
                _validContent = value;
                OnPropertyChanged("ValidContent");
            }
        }


        public string CancelContent
        {
            get { return _cancelContent; }
            set
            {
                _cancelContent = value;
                OnPropertyChanged("CancelContent");
            }
        }

        public bool LicenceVisible
        {
            get { return _licenceVisible; }
            set
            {
                _licenceVisible = value;
                OnPropertyChanged("LicenceVisible");
            }
        }


        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        public ICommand LicValCommand
        {
            get { return _licValCommand; }
            set
            {
                _licValCommand = value;
                OnPropertyChanged("LicValCommand");
            }
        }

        public ICommand LicDemCommand
        {
            get { return _licDemCommand; }
            set
            {
                _licDemCommand = value;
                OnPropertyChanged("LicDemCommand");
            }
        }

        #region Constructor

        /// <summary>
        /// Only the title and LicenceCommand are set here. The status texts and the two panel
        /// commands stay unset until CheckLicense or a locale change runs.
        /// </summary>
        public AccountScreenViewModel()
        {
            Name = Properties.Resources.Settings_Compte.ToUpper();
            LicenceCommand = new DelegateCommand(OnLicense);
            // Subscribes to the static locale event so the texts follow the language.
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// Rebuilds the title and picks one of two text sets from DataWrapper.LicenseActive.
        /// Because it resets LicenseStatus to the plain active or inactive text, a detailed status
        /// such as the offline or error text is replaced when the locale changes.
        /// </summary>
        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Properties.Resources.Settings_Compte.ToUpper();


            if (DataWrapper.LicenseActive == false)
            {
                LicenseStatus = Properties.Resources.Licence_Inactif;
                ButtonContent = Properties.Resources.Bouton_Licence_Save;
                CancelContent = Properties.Resources.Bouton_Licence_Dem;
                ValidContent = Properties.Resources.Bouton_Licence_Val;
            }
            else
            {
                LicenseStatus = Properties.Resources.Licence_Actif;
                ButtonContent = Properties.Resources.Bouton_Licence_Unsub;
                CancelContent = Properties.Resources.Bouton_Licence_Can;
                ValidContent = Properties.Resources.Bouton_Licence_Conf;
            }

        }

        #endregion Private Methods

        public void CheckLicense()
        {
            // The checking text shows first. If CheckRights succeeds, the full version applies;
            // any failure deletes the stored key through Utils and falls back to demo.
            LicenseStatus = Properties.Resources.Licence_Check;
            var res = LicenseManager.CheckRights<LauncherV2Rights>(AppId.LauncherV2);
            if (res.Success) SetFullVersion(res);
            else
            {
                Utils.CheckAndDeleteLauncherV2Key();
                SetDemoVersion();
            }
        }

        /// <summary>
        /// A null result shows the server issue text. On success the stored key is deleted, and
        /// only if that deletion reports success does the demo mode apply; otherwise the delete
        /// error shows and the local mode stays full. Failures map ErrorNumber to a text, and 5
        /// also deletes the stored key without changing the mode. Codes not listed, such as 4,
        /// leave the status as it was.
        /// </summary>
        public void UnSubscribeLicense()
        {
            var res = LicenseManager.UnSubscribeTo<LauncherV2Rights>(AppId.LauncherV2);
            if (res != null)
            {
                if (res.Success)
                {
                    if (Utils.CheckAndDeleteLauncherV2Key())
                    {
                        SetDemoVersion();
                    }
                    else
                    {
                        LicenseStatus = Properties.Resources.Licence_ErrorSuppr;
                    }
                }
                else if (res.ErrorNumber == -2)
                    LicenseStatus = Properties.Resources.Licence_ErrorLogToWebsite;
                else if (res.ErrorNumber == -1)
                    LicenseStatus = Properties.Resources.Licence_Demo;
                else if (res.ErrorNumber == 1)
                    LicenseStatus = Properties.Resources.Licence_Error1;
                else if (res.ErrorNumber == 2)
                    LicenseStatus = Properties.Resources.Licence_ErrorInvalide;
                else if (res.ErrorNumber == 3)
                    LicenseStatus = Properties.Resources.Licence_ErrorApp;
                else if (res.ErrorNumber == 5)
                {
                    LicenseStatus = Properties.Resources.Licence_ErrorAlreadyUse;
                    Utils.CheckAndDeleteLauncherV2Key();
                }
            }
            else LicenseStatus = Properties.Resources.Licence_ServerIssue;
        }

        /// <summary>
        /// On success the key is saved encrypted with the program and category limits from the
        /// server, and the full version applies only if that write succeeds. A failed write shows
        /// the write error and leaves the commands and DataWrapper as they were. Any server failure
        /// clears DataWrapper.LicenseActive before choosing the text. Here ErrorNumber 3 maps to
        /// the already-in-use text, while UnSubscribeLicense maps 3 to a different text.
        /// </summary>
        public void SubscribeLicense(string licenseKey)
        {
            var res = LicenseManager.SubscribeTo<LauncherV2Rights>(licenseKey, AppId.LauncherV2);

            if (res != null)
            {
                if (res.Success)
                {
                    var ret = Utils.SaveAndEncryptLauncherV2Key(licenseKey, res.RightDetail.ProgramLimit,
                            res.RightDetail.CategoryLimit);
                    if (ret)
                    {
                        SetFullVersion(res);
                    }
                    else LicenseStatus = Properties.Resources.Licence_ErrorEcriture;


                }
                else
                {
                    DataWrapper.LicenseActive = false;

                    if (res.ErrorNumber == -2)
                        LicenseStatus = Properties.Resources.Licence_ErrorLogToWebsite;
                    else if (res.ErrorNumber == -1)
                        LicenseStatus = Properties.Resources.Licence_Demo;
                    else if (res.ErrorNumber == 1)
                        LicenseStatus = Properties.Resources.Licence_Error1;
                    else if (res.ErrorNumber == 2)
                        LicenseStatus = Properties.Resources.Licence_ErrorInvalide;
                    else if (res.ErrorNumber == 3)
                        LicenseStatus = Properties.Resources.Licence_ErrorAlreadyUse;
                }
            }
            else LicenseStatus = Properties.Resources.Licence_ServerIssue;
        }

        /// <summary>
        /// Clears DataWrapper.LicenseActive and puts the demo texts in place; LicenseKey shows the
        /// demo resource text rather than a key.
        /// </summary>
        private void SetDemoVersion()
        {
            LicValCommand = new DelegateCommand(LicOnValidate);
            LicDemCommand = new DelegateCommand(LicOnDemo);

            LicenseStatus = Properties.Resources.Licence_Inactif;
            LicenseKey = Properties.Resources.Licence_Demo;
            ButtonContent = Properties.Resources.Bouton_Licence_Save;
            CancelContent = Properties.Resources.Bouton_Licence_Dem;
            ValidContent = Properties.Resources.Bouton_Licence_Val;

            DataWrapper.LicenseActive = false;
            LicenceVisible = false;

        }
        
        // Called by checklicense & on valid
        private void SetFullVersion(LauncherV2Rights res)
        {
            // ApplicationSettingViewModel reads its program and category limits from
            // DataWrapper.LauncherRights, so this is where those limits take effect.
            DataWrapper.LauncherRights = res;
            LicValCommand = new DelegateCommand(LicOnUnSubscribe);
            LicDemCommand = new DelegateCommand(LicOnCancel);

            LicenseStatus = Properties.Resources.Licence_Actif;

            // A successful result can still carry -2 or -1; in that case the status shows the
            // offline variant of the active text.
            if (res.ErrorNumber == -2 || res.ErrorNumber == -1)
                LicenseStatus = Properties.Resources.Licence_ActifOffLine;

            // The shown key is read back from the encrypted store rather than taken from the input
            // box.
            LicenseKey = Utils.DecryptAndGetLauncherV2Key();
            DataWrapper.LicenseActive = true;
            ButtonContent = Properties.Resources.Bouton_Licence_Unsub;
            CancelContent = Properties.Resources.Bouton_Licence_Can;
            ValidContent = Properties.Resources.Bouton_Licence_Conf;
            LicenceVisible = false;
        }

        #region Button Commands

        /// <summary>
        /// In demo mode the key box is emptied so a fresh key can be typed; in full mode the stored
        /// key stays visible. The panel opens in both cases.
        /// </summary>
        private void OnLicense()
        {
            if (DataWrapper.LicenseActive == false)
            {
                LicenseKey = "";
            }
            LicenceVisible = true;
        }

        private void LicOnUnSubscribe()
        {
            UnSubscribeLicense();
        }

        /// <summary>
        /// Closes the panel and restores the stored key, discarding any edits made in the box.
        /// </summary>
        private void LicOnCancel()
        {
            LicenceVisible = false;
            LicenseKey = Utils.DecryptAndGetLauncherV2Key();
        }

        /// <summary>
        /// Switches to demo locally without contacting the server, and does not delete the stored
        /// key.
        /// </summary>
        private void LicOnDemo()
        {
            SetDemoVersion();
            LicenceVisible = false;
        }

        /// <summary>
        /// Sends whatever LicenseKey currently holds, with no check for an empty value here.
        /// </summary>
        private void LicOnValidate()
        {
            SubscribeLicense(LicenseKey);          
        }
        #endregion

    }
}
