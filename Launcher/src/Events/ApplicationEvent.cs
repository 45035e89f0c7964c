/*
 * Prism pub-sub event that carries ApplicationEventArgs through the event aggregator.
 */
using Microsoft.Practices.Prism.PubSubEvents;

namespace Launcher.Events
{
    public class ApplicationEvent : PubSubEvent<ApplicationEventArgs> { }
}
