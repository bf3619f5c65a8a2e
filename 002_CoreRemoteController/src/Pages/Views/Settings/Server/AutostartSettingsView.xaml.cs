/*
 * Code-behind for a view that, whenever its binding context becomes an AutostartSettingsViewModel,
 * clears the selection on every application batch and selects the batch named by
 * AutoStartBatchName.
 */
using CommonNetCore.AppManager;
using CoreRemoteController.SRC.Pages.ViewModels.Settings.Server;

namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

/// <summary>
/// 自动启动程序选择的View
/// </summary>
public partial class AutostartSettingsView : BaseQueryView
{
    public AutostartSettingsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// 每当上下文更改时, 设置列表默认值
    /// </summary>
    private void cvItems_BindingContextChanged(object sender, EventArgs e)
    {
        // 检查自启动
        if (this.BindingContext is AutostartSettingsViewModel autostartSettings)
        {
            // 取消所有
            autostartSettings.ApplicationBatches.Select(n => n.IsSelected = false).ToList();
            // If no batch name matches, every batch stays unselected; with duplicate names only
            // the first match is selected.
            ApplicationBatch? autoStartBatch = autostartSettings.ApplicationBatches.Where(n => n.Name == autostartSettings.AutoStartBatchName).FirstOrDefault();
            if (autoStartBatch != null)
            {
                autoStartBatch.IsSelected = true;
            }
        }
    }
}
