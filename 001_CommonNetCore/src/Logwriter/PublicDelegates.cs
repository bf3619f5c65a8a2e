/*
 * Declares the handler signature for stream progress reports: sender and event arguments.
 */
namespace CommonNetCore.Logwriter
{
    public delegate void ProgressStreamReportDelegate(object sender, ProgressStreamReportEventArgs args);
}
