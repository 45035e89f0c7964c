/*
 * Wraps one ApplicationModel for a touch tile. A touch move marks the gesture as a manipulation,
 * and a touch up with no move before it publishes ApplicationEvent carrying this view model and
 * its model. CanSave checks the model against every language in GlobalSettings.AvailableLanguages
 * and then the picture and executable paths, and returns the first failing resource message.
 * Initialize subscribes the model to locale changes once. Dispose raises DeleteEvent, disposes the
 * model, and clears both the model and the initialized flag.
 */
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.IO;
using System.Windows.Input;

namespace Launcher.ViewModels
{
    public class ApplicationViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by any touch move and read, then cleared, by the next touch up.
        /// </summary>
        public bool IsManipulated = false;
        
        private ApplicationModel _model;

        #region Constructors
        public ApplicationViewModel()
        {
            TouchMoveCommand = new DelegateCommand(OnTouchMove);
            TouchUpCommand = new DelegateCommand(OnTouchUp);

            Model = new ApplicationModel();
        }

        #endregion

        #region RoutedCommands
        public ICommand TouchMoveCommand { get; set; }
        public ICommand TouchUpCommand { get; set; }

        private void OnTouchMove()
        {
            IsManipulated = true;
        }

        private void OnTouchUp()
        {
            // A tap (down, up) publishes the launch event; a drag (down, move, up) does not. The
            // reset below runs in both cases, so each gesture starts unmarked.
            if (!IsManipulated)
            {
                Console.WriteLine(Model.NameFolder + " : Je fais semblant de lancer une application. Lalala...");

                App.EventAggregator.GetEvent<ApplicationEvent>().Publish(new ApplicationEventArgs() { Sender = this, App = this.Model });
            }
            IsManipulated = false;
        }
        #endregion

        public bool CanSave(out string errorMsg)
        {
            // Checks run in order: names and descriptions per language, then empty paths, then
            // picture existence, then executable availability. The first failure sets errorMsg and
            // returns false. With no languages listed, the per-language checks are skipped.
            foreach (var language in GlobalSettings.Instance.AvailableLanguages)
            {
                // The key checks come first, so the indexer reads below never throw
                // KeyNotFoundException.
                if (!Model.LocalizedName.ContainsKey(language) || !Model.LocalizedDescription.ContainsKey(language))
                {
                    errorMsg = Properties.Resources.AppSave_ErrorField;
                    return false;
                }

                if (string.IsNullOrEmpty(Model.LocalizedName[language]) || string.IsNullOrEmpty(Model.LocalizedDescription[language]))
                {
                    errorMsg = Properties.Resources.AppSave_ErrorField;
                    return false;
                }
            }

            if (string.IsNullOrEmpty(Model.PictureLinePath) || string.IsNullOrEmpty(Model.AppPath))
            {
                errorMsg = Properties.Resources.AppSave_ErrorField;
                return false;
            }

            if (!File.Exists(Model.PictureLinePath))
            {
                errorMsg = Properties.Resources.AppSave_ErrorPicture;
                return false;
            }

            if (!DataWrapper.IsAppPathAvailable(Model.AppPath))
            {
                errorMsg = Properties.Resources.AppSave_ErrorExe;
                return false;
            }

            // On success errorMsg is an empty string, not null.
            errorMsg = "";
            return true;
        }

        #region Get and Set
        public ApplicationModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /* State of the model: Drag, PreviewMode... Use in ViewModel and View  */

        private ESelectionState _selectionState = ESelectionState.Normal;

        public ESelectionState SelectionState
        {
            get
            {
                return _selectionState;
            }
            set
            {
                _selectionState = value;
                OnPropertyChanged("SelectionState");
            }
        }

        private EVisualState _visualState;

        public EVisualState VisualState
        {
            get { return _visualState; }
            set
            {
                _visualState = value;
                OnPropertyChanged("VisualState");
            }
        }

        #endregion


        #region Delegates
        private bool _isInitialized;

        public event EventHandler DeleteEvent;
        #endregion

        public void Dispose()
        {
            // DeleteEvent is raised before the model is disposed and cleared, so handlers can
            // still read Model.
            if (this.DeleteEvent != null)
            {
                this.DeleteEvent(this, new EventArgs());
            }            
            if (_model != null)
            {
                _model.Dispose();
            }
            _model = null;
            _isInitialized = false;
        }

        /// <summary>
        /// Resets the selection to Normal before changing the visual state, which raises two
        /// separate notifications.
        /// </summary>
        public void SwitchToVisualState(EVisualState visualState)
        {
            SelectionState = ESelectionState.Normal;
            VisualState = visualState;
        }

        public void Initialize()
        {
            // The flag keeps the model's locale handler from being registered more than once.
            if (_isInitialized == false)
            {
                _model.Initialize();
                _isInitialized = true;
            }
        }
    }
}
