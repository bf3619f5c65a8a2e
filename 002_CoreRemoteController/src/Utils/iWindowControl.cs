/*
 * Declares window operations: minimize, maximize, hide border and title, and toggle always-on-top.
 */
namespace CoreRemoteController.SRC.Utils
{
    public interface iWindowControl
    {
        void MinimizeWindow();
        void MaximizeWindow();
        void HideBorderAndTitle();
        void SetAlwaysOnTop(bool p_IsAlwaysOnTop);
    }
}
