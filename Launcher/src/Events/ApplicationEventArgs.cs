/*
 * Payload for ApplicationEvent; OnTouchUp fills App and Sender and leaves Closed at false.
 */
using Launcher.Models;
using System;

namespace Launcher.Events
{
    public class ApplicationEventArgs : EventArgs
    {
        /* Application Data */
        public ApplicationModel App { get; set; }
        
        /* Sender of the event */
        public Object Sender { get; set; }

        public bool Closed { get; set; }

    }
}
