/*
 * Handlers receive the sender and a LocaleChangedEventArgs describing the change.
 */
namespace Norbezo.Localization
{
    public delegate void LocaleChangedEventHandler(object sender, LocaleChangedEventArgs e);
}
