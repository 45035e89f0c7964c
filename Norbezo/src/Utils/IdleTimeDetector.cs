using System;
using System.Runtime.InteropServices;

namespace Norbezo.Utils
{
    /// <summary>
    /// Time since the last keyboard, mouse or touch input of the session.
    /// </summary>
    public static class IdleTimeDetector
    {
        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        public static IdleTimeInfo GetIdleTimeInfo()
        {
            var lastInputInfo = new LASTINPUTINFO();
            lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
            GetLastInputInfo(ref lastInputInfo);

            // Both counts are milliseconds since start-up and wrap together, so the unsigned
            // difference stays right across a wrap.
            var idleMilliseconds = unchecked((uint)Environment.TickCount - lastInputInfo.dwTime);
            return new IdleTimeInfo { IdleTime = TimeSpan.FromMilliseconds(idleMilliseconds) };
        }
    }

    public class IdleTimeInfo
    {
        public TimeSpan IdleTime { get; set; }
    }
}
