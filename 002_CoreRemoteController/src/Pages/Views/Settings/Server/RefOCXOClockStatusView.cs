namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

using Microsoft.Maui.Controls.Xaml;


public partial class RefOCXOClockStatusView : global::Microsoft.Maui.Controls.ContentView
{
    public string ClockName
    {
        get => (string)this.GetValue(ClockNameProperty);
        set
        {
            this.SetValue(ClockNameProperty, value);
        }
    }

    public void SetClockName(string p_ClockName)
    {
        this.lblClockName.Text = p_ClockName;
    }

    public RefOCXOClockStatusView()
    {
        this.InitializeComponent();
    }

    private static void ClockNameChanged(global::Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue)
    {
        ((CoreRemoteController.SRC.Pages.Views.Settings.Server.RefOCXOClockStatusView)bindable).SetClockName((string)newValue);
    }
    public static readonly global::Microsoft.Maui.Controls.BindableProperty ClockNameProperty = global::Microsoft.Maui.Controls.BindableProperty.Create("ClockName", typeof(string), typeof(CoreRemoteController.SRC.Pages.Views.Settings.Server.RefOCXOClockStatusView), default, global::Microsoft.Maui.Controls.BindingMode.OneWay, null, global::CoreRemoteController.SRC.Pages.Views.Settings.Server.RefOCXOClockStatusView.ClockNameChanged, null, null, null);
}
