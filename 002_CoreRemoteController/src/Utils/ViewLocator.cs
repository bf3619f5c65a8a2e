using CoreRemoteController.SRC.Pages;

namespace CoreRemoteController.SRC.Utils
{
    /// <summary>
    /// The Shell routes of the app's pages.
    /// </summary>
    public static class ViewLocator
    {
        public const string CoreServerPageRef = nameof(CoreServerPage);
    }
}
