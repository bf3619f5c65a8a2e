namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

public partial class OCXOClockStatusView : ContentView
{
    public string ClockName
    {
        get => (string)GetValue(ClockNameProperty);
        set
        {
            SetValue(ClockNameProperty, value);
        }
    }

    public void SetClockName(string p_ClockName)
    {
        lblClockName.Text = p_ClockName;
    }

    public OCXOClockStatusView()
    {
        InitializeComponent();
    }

    private static void ClockNameChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((OCXOClockStatusView)bindable).SetClockName((string)newValue);
    }
    public static readonly BindableProperty ClockNameProperty = BindableProperty.Create(nameof(ClockName), typeof(string), typeof(OCXOClockStatusView), defaultBindingMode: BindingMode.OneWay, propertyChanged: ClockNameChanged);
}
