namespace CoreRemoteController.SRC.Pages.Views
{
    public enum QueryViewResult
    {
        Unknown,
        OK,
        No,
        Cancel
    }
}
