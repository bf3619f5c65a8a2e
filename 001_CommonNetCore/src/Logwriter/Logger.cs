using System.Text;

namespace CommonNetCore.Logwriter
{
    /// <summary>
    /// Writes log lines with their level and time to the standard error stream.
    /// </summary>
    public static class Logger
    {
        public static void WriteLog(LogLevel p_Level, string p_Message)
        {
            Console.Error.WriteLine($"{DateTime.Now:yyyy.MM.dd HH:mm:ss} [{p_Level}] {p_Message}");
        }

        public static void WriteLog(Exception p_Exception, string p_Message)
        {
            WriteLog(LogLevel.EXCEPTION, CreateExceptionMessage(p_Exception, p_Message));
        }

        public static string CreateExceptionMessage(Exception p_Exception, string p_Message)
        {
            StringBuilder sb = new();
            sb.AppendLine(p_Message);
            for (Exception ex = p_Exception; ex != null; ex = ex.InnerException)
            {
                sb.AppendLine($"  {ex.GetType().Name}: {ex.Message}");
            }
            sb.Append("  Stack: " + p_Exception?.StackTrace);
            return sb.ToString();
        }
    }
}
