/*
 * Defines the answers a question view can report to its caller.
 */
namespace CoreRemoteController.SRC.Pages.Views
{
    /// <summary>
    /// Unknown is first, so an unset result defaults to it.
    /// </summary>
    public enum QueryViewResult
    {
        Unknown,
        OK,
        No,
        Cancel
    }
}
