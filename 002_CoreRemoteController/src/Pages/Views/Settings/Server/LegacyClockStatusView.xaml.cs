/*
 * Displays a clock name in a label, driven by the bindable ClockName property. When the property
 * changes, the static callback casts the bindable back to this view and calls SetClockName, which
 * writes the label. Calling SetClockName directly updates only the label and leaves the property
 * unchanged.
 */
namespace CoreRemoteController.SRC.Pages.Views.Settings.Server;

public partial class LegacyClockStatusView : ContentView {
    #region Properties
    public string ClockName {
        get { return (string)GetValue(ClockNameProperty); }
        set { SetValue(ClockNameProperty, value); }
    }
    #endregion

    public void SetClockName(string p_ClockName) {
        lblClockName.Text = p_ClockName;
    }

    /// <summary>
    /// The default is null, and the binding defaults to one-way, so bound sources push the name
    /// into the view and no value flows back.
    /// </summary>
    public static readonly BindableProperty ClockNameProperty =
        BindableProperty.Create(
            nameof(ClockName),
            typeof(string),typeof(LegacyClockStatusView),
            defaultValue: default(string),
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: ClockNameChanged
        );

    static void ClockNameChanged(BindableObject bindable, object oldValue, object newValue) {
        ((LegacyClockStatusView)bindable).SetClockName((string)newValue);
    }

    public LegacyClockStatusView() {
        InitializeComponent();
    }
}
