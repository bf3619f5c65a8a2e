/*
 * Backs the settings panel for one third-party application, where the user edits its process
 * priority and CPU affinity and can link it with an application from another batch. The
 * constructor copies the current values from the given descriptor and its parent batch into
 * observable properties the view binds to. It also builds the list of applications the user may
 * link with. SetAffinity edits the affinity through a dialog, and CreateApplicationLink sends this
 * application and the selected one to the server as a pair.
 */
using CommonNetCore.AppManager;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CoreRemoteController.SRC.Models;
using CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;
using System.Diagnostics;

namespace CoreRemoteController.SRC.Pages.ViewModels.Settings.ThirdApp;

public partial class ThirPartyAppSettingsControlViewModel : ObservableObject
{
    [ObservableProperty] List<ProcessPriorityClass> m_Priorities;
    [ObservableProperty] ProcessPriorityClass m_Priority;
    [ObservableProperty] int m_CPUAffinity;

    [ObservableProperty] ApplicationBatch m_ParentBatch;
    [ObservableProperty] ApplicationDescriptor m_MyApplication;
    [ObservableProperty] string m_BatchDescriptor;
    [ObservableProperty] List<ApplicationDescriptor> m_InstalledApplications;
    [ObservableProperty] ApplicationDescriptor m_SelectedApplication;

    public ThirPartyAppSettingsControlViewModel(ApplicationDescriptor p_Application)
    {
        MyApplication = p_Application;
        ParentBatch = p_Application.Parent;
        BatchDescriptor = ParentBatch.BatchDescriptor;
        CPUAffinity = p_Application.CPUAffinity;
        // The picker lists every ProcessPriorityClass value, in enum order.
        Priorities = Enum.GetValues(typeof(ProcessPriorityClass)).Cast<ProcessPriorityClass>().ToList();
        Priority = p_Application.Priority;
        InstalledApplications = new List<ApplicationDescriptor>();
        foreach (ApplicationBatch l_Batch in GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.InstalledBatches)
        {
            // Only batches that are not already linked and are not this application's own batch
            // supply link candidates, so its sibling applications are never offered; if no batch
            // qualifies, the list stays empty.
            if (l_Batch.LinkedBatch == false && l_Batch != ParentBatch)
            {
                InstalledApplications.AddRange(l_Batch.Batch);
            }
        }
    }

    [RelayCommand]
    public async void SetAffinity()
    {
        // The dialog starts from the current mask and is bounded by the core count of the
        // connected server device.
        var l_Control = new AffinityPropertyView(CPUAffinity, GlobalModel.Instance.ConnectedServerDeviceDescriptor.DeviceInfo.CPUCoreCount);
        await GlobalModel.Instance.DialogService.ShowUserBoxAsync(ParentBatch.UIName + " APPLICATION CPU AFFINITY", l_Control, null, null, "Back");
        // Read after the dialog closes, so the property takes whatever mask the control holds at
        // that point.
        CPUAffinity = l_Control.GetAffinity();
    }

    [RelayCommand]
    public async void CreateApplicationLink()
    {
        await GlobalModel.Instance.GRPC.CallFunction(async () =>
        {

            if (SelectedApplication != null)
            {
                // The list holds this application first and the selected one second, and the
                // returned Value flag alone decides which message is shown.
                if ( ( await GlobalModel.Instance.GRPC.ThirdParty.CreateLinkedApplicationBatch(new List<ApplicationDescriptor>() { m_MyApplication, SelectedApplication })).Value)
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Link Application ...", "Link successfully created " + m_MyApplication.UIName +" <-> "+SelectedApplication.UIName, "OK");
                }
                else
                {
                    await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Link Application ...", "Link creation unsuccessful " + m_MyApplication.UIName +" <-> "+SelectedApplication.UIName, "OK");
                }
            }
            else
            {
                // Without a selection no server call is made; the user only gets a prompt.
                await GlobalModel.Instance.DialogService.ShowMessageBoxAsync("Link Application ...", "Please select an other application to link with : " + m_MyApplication.UIName, "OK");
            }
        });
    }
}
