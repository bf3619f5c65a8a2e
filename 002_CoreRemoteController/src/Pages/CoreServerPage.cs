/*
 * Each time the page appears, it hides the save button, records whether an application batch is
 * already running, and asks the server for system info to choose the mode image. Finishing a drag
 * reorder shows the save button. Saving sends the item names to the server in their current list
 * order, then hides the button again.
 */
using CommonNetCore.AppManager;
using CommonNetCore.CommunicationInterfaces.GRPCServices;
using CommonNetCore.UTILS;
using CoreRemoteController.SRC.Models;

namespace CoreRemoteController.SRC.Pages;

public partial class CoreServerPage : ContentPage {
    /// <summary>
    /// Static, so its value is shared across page instances and is reset on every appearance.
    /// </summary>
    public static bool AppbatchAlreadyStarted { get; internal set; } = false;
    
    public CoreServerPage() {
        Resources.Add("ThirdPartyAppTemplateSelector", new ThirdPartyAppTemplateSelector
        {
            SimpleAppTemplate = ThirdPartyAppItemTemplate,
            DetailedAppTemplate = detailedAppViewTemplate
        });
        InitializeComponent();
        // Subscribed once, so the handler runs on every appearance, not only the first.
        this.Appearing += CoreServerPage_Appearing;

        // Compiled out of release builds, host lookup included.
        System.Diagnostics.Debug.WriteLine($"Hostname: {System.Net.Dns.GetHostName()}");
    }

    private async void CoreServerPage_Appearing(object? sender, EventArgs e) {
        btnSaveAppOrder.IsVisible = false;
        if (GlobalModel.Instance.ConnectedServersetup.ThirdpartySettings.RunningApplicatonBatch != null) {
            AppbatchAlreadyStarted = true;
            GlobalModel.Instance.GRPC.ShowRunningAppByName();
        }
        else
            AppbatchAlreadyStarted = false;

        var respGetInfo = await GlobalModel.Instance.GRPC.ServerDeviceControl.GetSytemInfo(new GRPCSimpleGeneric<bool>(true));
        // Any mode other than these two leaves the image unchanged.
        switch (respGetInfo.RunningSystemMode) {
            case OpMode.RAM:
                imgSystemMode.Source = "mp_ram.png";
                break;
            case OpMode.SSD:
                imgSystemMode.Source = "mp_ssd.png";
                break;
        }
    }

    private async void btnSettings_Clicked(object sender, EventArgs e) {
        Shell.Current.FlyoutIsPresented = true;
    }

    private void CollectionView_ReorderCompleted(object sender, EventArgs e) {
        btnSaveAppOrder.IsVisible = true;
    }

    private async void btnSaveAppOrder_Clicked(object sender, EventArgs e) {
        await ReorderApplication();
        btnSaveAppOrder.IsVisible = false;
    }

    private async Task ReorderApplication() {
        var appList = new List<string>();
        // Every item must be an ApplicationBatch, or the cast throws.
        foreach (ApplicationBatch app in cowApplications.ItemsSource)
            appList.Add(app.Name);
        await GlobalModel.Instance.GRPC.ThirdParty.ReorderApplication(appList);
    }
}
