/*
 * Declares the two calls a settings UI loader must provide, both without arguments or result.
 */
namespace CoreRemoteController.SRC.Pages.Views.Settings
{
    public interface ISettingsUILoader
    {
        void LoadfromUISetup();
        void UpdateUISetup();
    }
}
