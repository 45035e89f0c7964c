using System;

namespace Launcher.Events
{
    /// <summary>
    /// Payload of KeyboardEvent. Unlike ApplicationEventArgs, it does not derive from EventArgs.
    /// </summary>
    public class CustomKeyboardEventArgs
    {
        /* Sender of the event */
        public Object Sender { get; set; }

        public bool GotFocus { get; set; }
    }
}
