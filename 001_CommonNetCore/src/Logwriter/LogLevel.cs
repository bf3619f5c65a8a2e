/*
 * Log severity levels, implicitly numbered from UNKNOWN (0) to EXCEPTION (7).
 */
namespace CommonNetCore.Logwriter
{
    public enum LogLevel
    {
        UNKNOWN,
        CONSOLE,
        INFO,
        DEBUG,
        WARN,
        ERROR,
        FATAL,
        EXCEPTION
    }
}
