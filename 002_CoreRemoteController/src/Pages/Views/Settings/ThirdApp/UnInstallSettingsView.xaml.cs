/*
 * Loads the markup only; each entry's button reaches UnInstallCommand through this view's
 * BindingContext, passing its own ApplicationBatch.
 */
using CommonNetCore.AppManager;
using CoreRemoteController.SRC.Pages.ViewModels;
using NetCoreRPC;

namespace CoreRemoteController.SRC.Pages.Views.Settings.ThirdApp;

public partial class UnInstallSettingsView : BaseQueryView
{
    #region Constructr

    public UnInstallSettingsView()
    {
        // Builds the markup, including the ThisView name the entry buttons bind through.
        InitializeComponent();
    }
    #endregion Constructr


}
