/*
 * Date and time struct with eight 16-bit fields, 16 bytes in all. Sequential layout keeps the
 * fields in declared order when marshalled.
 */
using System.Runtime.InteropServices;

namespace CommonNetCore.Settings
{
    /// <summary>
    /// https://msdn.microsoft.com/de-de/library/windows/desktop/ms724950(v=vs.85).aspx
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public short wYear;
        public short wMonth;
        public short wDayOfWeek;
        public short wDay;
        public short wHour;
        public short wMinute;
        public short wSecond;
        public short wMilliseconds;
    }
}
