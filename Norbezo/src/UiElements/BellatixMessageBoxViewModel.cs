/*
 * Backs a message box window: the constructor copies the title, message and detail text, picks
 * which button groups are visible from a MessageBoxButton value, and keeps the window so each
 * command can store a MessageBoxResult on it and close it. Visibility fields start at
 * Visibility.Visible, the enum's default, so button setup only collapses the groups a choice does
 * not use. Every property except MessageImageSource raises change notification only when the value
 * actually changes.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Norbezo.ViewModels;
using Microsoft.Practices.Prism.Commands;

namespace Norbezo.UiElements
{
    public class BellatixMessageBoxViewModel : BaseViewModel
    {
        #region Private Props

        private string _title;
        private string _message;
        private string _innerMessageDetails;
        private Visibility _yesNoVisibility;
        private Visibility _cancelVisibility;
        private Visibility _okVisibility;
        private Visibility _closeVisibility;
        private Visibility _showDetails;

        private ICommand _yesCommand;
        private ICommand _noCommand;
        private ICommand _cancelCommand;
        private ICommand _okCommand;

        /// <summary>
        /// Window the commands write their result to and then close; it is set once in the
        /// constructor and read only when a command runs.
        /// </summary>
        private readonly BellatixMessageBox _view;

        private ImageSource _messageImageSource;

        #endregion


        #region FollowingBehavior Props

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        public string InnerMessageDetails
        {
            get { return _innerMessageDetails; }
            set
            {
                if (_innerMessageDetails != value)
                {
                    _innerMessageDetails = value;
                    OnPropertyChanged("InnerMessageDetails");
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter has no equality check, so assigning the same
        /// image still raises a change notification.
        /// </summary>
        public ImageSource MessageImageSource
        {
            get { return _messageImageSource; }
            set
            {
                _messageImageSource = value;
                OnPropertyChanged("MessageImageSource");
            }
        }

        public Visibility YesNoVisibility
        {
            get { return _yesNoVisibility; }
            set
            {
                if (_yesNoVisibility != value)
                {
                    _yesNoVisibility = value;
                    OnPropertyChanged("YesNoVisibility");
                }
            }
        }

        public Visibility CancelVisibility
        {
            get { return _cancelVisibility; }
            set
            {
                if (_cancelVisibility != value)
                {
                    _cancelVisibility = value;
                    OnPropertyChanged("CancelVisibility");
                }
            }
        }

        public Visibility OkVisibility
        {
            get { return _okVisibility; }
            set
            {
                if (_okVisibility != value)
                {
                    _okVisibility = value;
                    OnPropertyChanged("OkVisibility");
                }
            }
        }

        public Visibility CloseVisibility
        {
            get { return _closeVisibility; }
            set
            {
                if (_closeVisibility != value)
                {
                    _closeVisibility = value;
                    OnPropertyChanged("CloseVisibility");
                }
            }
        }

        /// <summary>
        /// Visibility of the detail area, derived from InnerMessageDetails in SetButtonVisibility
        /// rather than chosen by callers.
        /// </summary>
        public Visibility ShowDetails
        {
            get { return _showDetails; }
            set
            {
                if (_showDetails != value)
                {
                    _showDetails = value;
                    OnPropertyChanged("ShowDetails");
                }
            }
        }

        /// <summary>
        /// Each command is built on first read and cached, so bindings share one instance; the
        /// result is stored on the window before Close, so it is already set by the time the window
        /// closes.
        /// </summary>
        public ICommand YesCommand
        {
            get { return _yesCommand ?? (_yesCommand = new DelegateCommand(() => { _view.Result = MessageBoxResult.Yes; _view.Close(); })); }

        }

        public ICommand NoCommand
        {
            get { return _noCommand ?? (_noCommand = new DelegateCommand(() => { _view.Result = MessageBoxResult.No; _view.Close(); })); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => { _view.Result = MessageBoxResult.Cancel; _view.Close(); })); }
        }

        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new DelegateCommand(() => { _view.Result = MessageBoxResult.OK; _view.Close(); })); }
        }

        #endregion

        /// <summary>
        /// InnerMessageDetails must be assigned before SetButtonVisibility, because that call
        /// computes ShowDetails from it; in the other order the detail area would be collapsed
        /// whatever text was passed. The view is stored last, which works because commands only
        /// read it when executed.
        /// </summary>
        public BellatixMessageBoxViewModel(BellatixMessageBox view, string title, string message, string innerMessage,
            MessageBoxButton buttonOption)
        {
            Title = title;
            Message = message;
            InnerMessageDetails = innerMessage;
            SetButtonVisibility(buttonOption);
            _view = view;
        }

        #region Private Methods

        /// <summary>
        /// Collapses the groups a choice does not use and leaves the rest Visible: YesNo leaves Yes
        /// and No, YesNoCancel adds Cancel, OK leaves OK, OKCancel leaves OK and Cancel, and any
        /// other value leaves only Close. Detail text that is null or empty collapses the detail
        /// area, and any other text shows it.
        /// </summary>
        private void SetButtonVisibility(MessageBoxButton buttonOption)
        {
            switch (buttonOption)
            {
                case MessageBoxButton.YesNo:
                    CloseVisibility = CancelVisibility = OkVisibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.YesNoCancel:
                    CloseVisibility = OkVisibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.OK:
                    CloseVisibility = YesNoVisibility = CancelVisibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.OKCancel:
                    CloseVisibility = YesNoVisibility = Visibility.Collapsed;
                    break;

                default:
                    YesNoVisibility = OkVisibility = CancelVisibility = Visibility.Collapsed;
                    break;
            }
            ShowDetails = (string.IsNullOrEmpty(InnerMessageDetails)) ? Visibility.Collapsed : Visibility.Visible;

        }

        #endregion



    }
}
