/*
 * Changes the app's main window through its WinUI AppWindow overlapped presenter. Each public
 * method looks the presenter up again and does nothing when the window uses another presenter
 * kind, so no state is kept between calls.
 */
using CoreRemoteController.SRC.Utils;
using Microsoft.UI.Windowing;
using Microsoft.UI;
using Microsoft.Maui.Controls;
using WinRT.Interop;

namespace CoreRemoteController.Platforms.Windows.Native
{
    public class WindowControl : iWindowControl
    {
        public void MinimizeWindow()
        {
            GetPresenter()?.Minimize();
        }

        public void MaximizeWindow()
        {
            GetPresenter()?.Maximize();
        }

        public void HideBorderAndTitle()
        {
            // Passing false for both arguments removes the border and the title bar together.
            GetPresenter()?.SetBorderAndTitleBar(false, false);
        }

        public void SetAlwaysOnTop(bool p_IsAlwaysOnTop)
        {
            OverlappedPresenter? presenter = GetPresenter();
            if (presenter != null)
            {
                presenter.IsAlwaysOnTop = p_IsAlwaysOnTop;
            }
        }

        /// <summary>
        /// Follows the first MAUI window to its native handle, then its window id, then its
        /// AppWindow. This needs a window whose handler exists, so call it only once the UI has
        /// been created; when several windows are open, only the first is affected.
        /// </summary>
        private static Microsoft.UI.Windowing.OverlappedPresenter? GetPresenter()
        {
            var window = Microsoft.Maui.Controls.Application.Current.Windows.First();
            var platformView = window.Handler.PlatformView;
            var hWnd = WinRT.Interop.WindowNative.GetWindowHandle(platformView);
            var windowId = Win32Interop.GetWindowIdFromWindow(hWnd);
            var appWindow = AppWindow.GetFromWindowId(windowId);
            return appWindow.Presenter as OverlappedPresenter;
        }
    }
}
