namespace CommonNetCore.Logwriter
{
    public class ProgressStreamReportEventArgs : EventArgs
    {
    }
}
