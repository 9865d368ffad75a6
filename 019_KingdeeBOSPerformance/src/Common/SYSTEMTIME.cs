using System;
using System.Runtime.InteropServices;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// Win32 SYSTEMTIME, filled by FileTimeToSystemTime; field order and sizes follow the API.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public ushort Year;
        public ushort Month;
        public ushort DayOfWeek;
        public ushort Day;
        public ushort Hour;
        public ushort Minute;
        public ushort Second;
        public ushort Milliseconds;
    }
}
