/*
 * Two unsigned 32-bit fields kept in declared order for native interop.
 */
using System;
using System.Runtime.InteropServices;

namespace Norbezo.Utils
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct LASTINPUTINFO
    {
        public UInt32 cbSize;
        public UInt32 dwTime;
    }
}
