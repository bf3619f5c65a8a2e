/*
 * Partial view deriving from BaseQueryView; its constructor only loads the XAML-defined layout.
 */
using Microsoft.Maui.Controls;

namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

public partial class SystemSettingsView : BaseQueryView
{
    public SystemSettingsView()
    {
        InitializeComponent();
    }
}
