/*
 * A content view whose constructor only builds its XAML-declared controls.
 */
namespace CoreRemoteController.SRC.Pages.Views.Settings;

public partial class ThirdpartyAppSettingsView : ContentView
{
  public ThirdpartyAppSettingsView()
  {
    InitializeComponent();
  }
}
