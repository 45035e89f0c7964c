using Norbezo.ViewModels;
using Launcher.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;

namespace Launcher.ViewModels.MainScreens
{
    /// <summary>
    /// Start screen state: the looping video's path and the command that raises EnterTouched when
    /// the screen is touched.
    /// </summary>
    public class StartScreenViewModel : BaseViewModel, IRegion
    {
        /// <summary>
        /// Trigger when the center is touched
        /// </summary>
        public event EventHandler EnterTouched;
        
        private string _videoPath;

        /// <summary>
        /// Video file path.
        /// </summary>
        public string VideoPath
        {
            get { return _videoPath; }
            // Notifies so the MediaElement Source binding picks up the new video.
            set { _videoPath = value;  OnPropertyChanged("VideoPath"); }
        }

        private void OnEnterTouched()
        {
            // Guards against raising with no subscriber, which would throw NullReferenceException.
            if(EnterTouched != null)
                EnterTouched(this, new EventArgs());
        }

        #region INITIALIZATION

        public StartScreenViewModel()
        {
            EnterTouchCommand = new DelegateCommand(OnEnterTouched);
        }

        #endregion

        #region BINDINGS

        /// <summary>
        /// Command launched when the center has been touched.
        /// </summary>
        public ICommand EnterTouchCommand { get; set; }

        #endregion
    }
}
