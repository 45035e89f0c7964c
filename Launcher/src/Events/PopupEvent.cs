using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Windows.Media;

namespace Launcher.Events
{
    /// <summary>
    /// Event containing arguments to bind a alerte message
    /// </summary>
    public class PopupEvent : PubSubEvent<PopupEventArgs>
    {

    }

    /// <summary>
    /// Arguments published through PopupEvent. The event class adds nothing beyond the Prism base
    /// type.
    /// </summary>
    public class PopupEventArgs : EventArgs
    {
        /// <summary>
        /// Message associated in the event.
        /// </summary>
        public String Message { get; set; }

        public SolidColorBrush Background { get; set; }

        /// <summary>
        /// Active time of the message, 0 if disabled.
        /// </summary>
        public Int32 ActiveTime { get; set; }
    }
}
