using System.Runtime.InteropServices;

namespace Microsoft.Windows.Foundation.UndockedRegFreeWinRTCS
{
    // Only include here the methods you need to call
    static class NativeMethods
    {
        [DllImport("Microsoft.WindowsAppRuntime.dll", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        internal extern static int WindowsAppRuntime_EnsureIsLoaded();
    }
}
