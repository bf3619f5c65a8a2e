using System.Diagnostics;

namespace CommonNetCore.UTILS
{
    public static class ProcessUtils
    {
        /// <summary>
        /// Starts a program, optionally without a window and through the shell, and waits for it
        /// to end when asked.
        /// </summary>
        public static Process StartAppProcess(string p_FileName, bool p_WaitForExit, bool p_NoWindow, bool p_UseShellExecute)
        {
            Process process = Process.Start(new ProcessStartInfo(p_FileName)
            {
                CreateNoWindow = p_NoWindow,
                UseShellExecute = p_UseShellExecute,
            });
            if (p_WaitForExit)
            {
                process?.WaitForExit();
            }
            return process;
        }
    }
}
