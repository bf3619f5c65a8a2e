/*
 * Provides the save step shared by settings view models. It removes the "WWW" batch from the
 * connected server's third-party settings, then sends the whole connected setup through the GRPC
 * ServerSetup client, with each stage wrapped in CallFunction.
 */
using System.Threading.Tasks;
using CoreRemoteController.SRC.Models;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings
{
    public class SettingsViewModel : BaseViewModel
    {
        public virtual async Task SaveSettings()
        {
            await GlobalModel.Instance.GRPC.CallFunction(async () =>
            {
                GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RemoveBatch("WWW");
                await GlobalModel.Instance.GRPC.CallFunction(async () =>
                {
                    await GlobalModel.Instance.GRPC.ServerSetup.SetServerSetup(GlobalModel.Instance.ConnectedServersetup);
                });
            });
        }
    }
}
