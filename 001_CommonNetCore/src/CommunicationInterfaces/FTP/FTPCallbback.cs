/*
 * Throttles progress reports from the FTP library. A report reaches the stored callback, and is
 * optionally logged at debug level, only once progress has grown by the set step since the last
 * report passed on, or when it hits 100.
 */
using CommonNetCore.Logwriter;
using FluentFTP;

namespace CommonNetCore.CommunicationInterfaces.FTP
{
    public class FTPCallbback : IProgress<FtpProgress>
    {
        Action<FtpProgress> m_ReportCallback;

        bool m_LogProgress = false;
        double m_LastProgress = 0;
        double m_CallbackProgressDistance = 0;

        public FTPCallbback()
        {
            m_CallbackProgressDistance = 1;
        }

        public FTPCallbback(Action<FtpProgress> p_ReportCallback, double p_CallbackProgressDistance = 10, bool p_LogProgress = false)
        {
            m_ReportCallback = p_ReportCallback;
            m_LogProgress = p_LogProgress;
            m_CallbackProgressDistance = p_CallbackProgressDistance;
        }

        public void Report(FtpProgress value)
        {
            // A drop in progress means a new transfer began, so the baseline restarts there. For
            // example, with step 10, last 100 and next 3, the baseline becomes 3 and nothing fires
            // until 13.
            if (m_LastProgress > value.Progress)
            {
                m_LastProgress = value.Progress;
            }

            if (value.Progress - m_LastProgress >= m_CallbackProgressDistance || value.Progress == 100)
            {
                m_ReportCallback?.Invoke(value);

                if (m_LogProgress)
                {
                    Logger.WriteLog(LogLevel.DEBUG, $"Progress: {value.Progress} ETA {value.ETA.ToString()} Speed: {value.TransferSpeedToString()}");
                }

                m_LastProgress = value.Progress;
            }
        }
    }
}
