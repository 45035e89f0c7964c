/*
 * Prism pub-sub event carrying CustomKeyboardEventArgs, a sender and a focus flag.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Launcher.Events
{
    public class KeyboardEvent : PubSubEvent<CustomKeyboardEventArgs> { }
}
