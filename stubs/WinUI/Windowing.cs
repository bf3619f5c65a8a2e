// Stands in for the window plumbing of the Windows App SDK and CsWinRT: WinRT.ComWrappersSupport,
// WinRT.Interop.WindowNative, Microsoft.UI.Win32Interop / WindowId and Microsoft.UI.Windowing
// (AppWindow, OverlappedPresenter). A window here is a record of its state (maximized /
// minimized, border and title bar, always on top) that the text screen shows.
using Microsoft.UI.Windowing;

namespace WinRT
{
    public static class ComWrappersSupport
    {
        /// <summary>Nothing to register: there are no COM objects here.</summary>
        public static void InitializeComWrappers() { }
    }
}

namespace WinRT.Interop
{
    public static class WindowNative
    {
        /// <summary>The window handle (HWND) of a Microsoft.UI.Xaml.Window.</summary>
        public static IntPtr GetWindowHandle(object target)
            => target is Microsoft.UI.Xaml.Window window ? window.Handle
                : throw new ArgumentException("not a window", nameof(target));
    }
}

namespace Microsoft.UI
{
    public struct WindowId
    {
        public ulong Value;

        public WindowId(ulong value) => Value = value;
    }

    public static class Win32Interop
    {
        public static WindowId GetWindowIdFromWindow(IntPtr hwnd) => new((ulong)hwnd);
    }
}

namespace Microsoft.UI.Windowing
{
    public class AppWindow
    {
        static readonly Dictionary<ulong, AppWindow> s_Windows = new();

        internal AppWindow(WindowId id)
        {
            Id = id;
            lock (s_Windows) s_Windows[id.Value] = this;
        }

        public WindowId Id { get; }

        public AppWindowPresenter Presenter { get; } = new OverlappedPresenter();

        public static AppWindow GetFromWindowId(WindowId windowId)
        {
            lock (s_Windows) return s_Windows.TryGetValue(windowId.Value, out var w) ? w : null!;
        }
    }

    public class AppWindowPresenter
    {
    }

    public enum OverlappedPresenterState
    {
        Maximized,
        Minimized,
        Restored,
    }

    public class OverlappedPresenter : AppWindowPresenter
    {
        public OverlappedPresenterState State { get; private set; } = OverlappedPresenterState.Restored;
        public bool HasBorder { get; private set; } = true;
        public bool HasTitleBar { get; private set; } = true;
        public bool IsAlwaysOnTop { get; set; }

        public void Maximize() => State = OverlappedPresenterState.Maximized;
        public void Minimize() => State = OverlappedPresenterState.Minimized;
        public void Restore() => State = OverlappedPresenterState.Restored;

        public void SetBorderAndTitleBar(bool hasBorder, bool hasTitleBar)
        {
            HasBorder = hasBorder;
            HasTitleBar = hasTitleBar;
        }

        /// <summary>The window state as the text screen shows it.</summary>
        public override string ToString()
            => State.ToString().ToLowerInvariant()
               + (HasBorder ? ", border" : ", borderless")
               + (HasTitleBar ? ", title bar" : ", no title bar")
               + (IsAlwaysOnTop ? ", always on top" : ", not on top");
    }
}
