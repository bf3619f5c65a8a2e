namespace CoreRemoteController.SRC.Pages.Views.Settings.User;

/// <summary>
/// Represents the user settings view.
/// </summary>
public partial class UserSettingsView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UserSettingsView"/> class.
    /// </summary>
    public UserSettingsView()
    {
        InitializeComponent();
    }
}
