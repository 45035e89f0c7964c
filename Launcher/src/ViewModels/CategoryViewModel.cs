/*
 * Holds one launcher category for the view: its model, the observable list of program view models
 * in it, the selected program, and the selection and visual states. Initialize does its work once
 * until Dispose clears the flag: it selects the first program, initializes every program in
 * parallel, then initializes the model. SwitchToVisualState and Save run over the programs in
 * parallel, and Save writes each program's model together with this category's model through
 * DataWrapper. CanSave checks that each available language has a name, GetLocalizedName fills
 * those names from XML, and navigation requests are passed on through an event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Norbezo.Models;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using ESelectionState = Launcher.Models.ESelectionState;
using Application = System.Windows.Application;

namespace Launcher.ViewModels
{
    public class CategoryViewModel : BaseViewModel
    {
        private ESelectionState _selectionState = ESelectionState.Normal;

        private EVisualState _visualState;

        private ApplicationViewModel _currentApplication;

        private bool _isInitialized = false;
        #region ApplicationNavigationRequest Event

        /// <summary>
        /// Raised by OnApplicationNavigation with the requested direction; subscribers receive this
        /// category as the sender.
        /// </summary>
        public event EventHandler<EDirection> ApplicationNavigationRequested;

        #endregion ApplicationNavigationRequest Event




        /// <summary>
        /// Filled by outside code; Initialize, Save, SwitchToVisualState and Dispose all work over
        /// this list.
        /// </summary>
        public ObservableCollection<ApplicationViewModel> Applications {get;set;} 

        public CategoryModel Model { get; set; }

        public ESelectionState SelectionState
        {
            get { return _selectionState; }
            set
            {
                _selectionState = value;
                OnPropertyChanged("SelectionState");
            }
        }

        public EVisualState VisualState
        {
            get { return _visualState; }
            set
            {
                _visualState = value;
                OnPropertyChanged("VisualState");
            }
        }

        public ApplicationViewModel CurrentApplication
        {
            get
            {
                return _currentApplication;
            }
            set
            {
                _currentApplication = value;
                OnPropertyChanged("CurrentApplication");
            }
        }

        public CategoryViewModel()
        {
            Applications = new ObservableCollection<ApplicationViewModel>();
            Model = new CategoryModel();
                

        }

        /// <summary>
        /// Sets the category's own state first, then sends the same state to every program on
        /// thread-pool threads. The order in which programs switch is not fixed, and the method
        /// returns only after all have finished.
        /// </summary>
        public void SwitchToVisualState(EVisualState visualState)
        {
            VisualState = visualState;
            Parallel.For(0, Applications.Count, index =>
                {
                    var application = Applications[index];
                    application.SwitchToVisualState(visualState);
                });
        }

        /// <summary>
        /// Walks the available languages in order and stops at the first one whose name is missing
        /// or empty, putting that language in the message. For example, if EN has a name but FR
        /// maps to "", the result is false and the message names FR. With no available languages it
        /// returns true and an empty message.
        /// </summary>
        public bool CanSave(out String errorMsg)
        {
            foreach (ELanguage language in GlobalSettings.Instance.AvailableLanguages)
            {
                if (Model.LocalizedName.ContainsKey(language) == false || String.IsNullOrEmpty(Model.LocalizedName[language]))
                {
                    errorMsg = string.Format(Resources.CatSave_Error, language);
                    return false;
                }
            }


            errorMsg = "";
            return true;
        }
        public void Save()
        {
            // Each program is written with this category's model passed along, and the writes run
            // in parallel; the call returns once all of them are done.
            Parallel.For(0, Applications.Count, index =>
                {
                    ApplicationViewModel application = Applications[index];
                    DataWrapper.WriteApplicationInfo(application.Model, Model);
                });
        }

        public void Initialize()
        {
            // The selection state is reset on every call, but the steps below run only on the
            // first call after construction or Dispose.
            SelectionState = ESelectionState.Normal;
            if (!_isInitialized)
            {
                if (Applications != null && Applications.Count > 0)
                {
                    // The first program becomes current before the programs are initialized; an
                    // empty list leaves CurrentApplication unchanged.
                    CurrentApplication = Applications[0];
                    Parallel.For(0, Applications.Count, index =>
                        {
                            ApplicationViewModel application = Applications[index];
                            application.Initialize();
                        });
                }

                Model.Initialize();


                // The flag is set only after Model.Initialize returns, so if that throws, the flag
                // stays false and the next call runs the whole block again.
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Tears down in order: disposes the model, clears the selection, queues the list clear,
        /// drops the model and clears the flag, so a later Initialize would run its full body
        /// again.
        /// </summary>
        public void Dispose()
        {
          Model.Dispose();
            CurrentApplication = null;
            // InvokeAsync queues the clear on the UI dispatcher and does not wait, so the list may
            // still hold its programs when this method returns.
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                Applications.Clear();
            });
            Model = null;
            _isInitialized = false;

        }

        /// <summary>
        /// For each of FR, EN, ES, DE and IT, takes the first child element named by the enum's
        /// text and adds its value as that language's name. Languages with no such child are
        /// skipped; for example, an element with only FR and EN children adds two entries.
        /// </summary>
        public void GetLocalizedName(XElement currentXElement)
        {
            if (currentXElement.Elements(ELanguage.FR.ToString()).FirstOrDefault() != null)
               Model.LocalizedName.Add(ELanguage.FR, currentXElement.Elements(ELanguage.FR.ToString()).FirstOrDefault().Value);
            if (currentXElement.Elements(ELanguage.EN.ToString()).FirstOrDefault() != null)
               Model.LocalizedName.Add(ELanguage.EN, currentXElement.Elements(ELanguage.EN.ToString()).FirstOrDefault().Value);
            if (currentXElement.Elements(ELanguage.ES.ToString()).FirstOrDefault() != null)
               Model.LocalizedName.Add(ELanguage.ES, currentXElement.Elements(ELanguage.ES.ToString()).FirstOrDefault().Value);
            if (currentXElement.Elements(ELanguage.DE.ToString()).FirstOrDefault() != null)
                Model.LocalizedName.Add(ELanguage.DE, currentXElement.Elements(ELanguage.DE.ToString()).FirstOrDefault().Value);
            if (currentXElement.Elements(ELanguage.IT.ToString()).FirstOrDefault() != null)
                Model.LocalizedName.Add(ELanguage.IT, currentXElement.Elements(ELanguage.IT.ToString()).FirstOrDefault().Value);
        }

        /// <summary>
        /// Raises the navigation event for listeners; with no subscribers the call does nothing.
        /// </summary>
        public void OnApplicationNavigation(EDirection eDirection)
        {
            if (ApplicationNavigationRequested != null)
                ApplicationNavigationRequested(this, eDirection);
        }
    }
}
