using System;
using System.Globalization;

namespace Norbezo.Localization
{
    /// <summary>
    /// Carries the culture that the interface has just switched to.
    /// </summary>
    public class LocaleChangedEventArgs : EventArgs
    {
        public LocaleChangedEventArgs(CultureInfo newCulture)
        {
            NewCulture = newCulture;
        }

        public CultureInfo NewCulture { get; private set; }
    }
}
