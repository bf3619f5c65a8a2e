/*
 * A button that flips IsChecked each time it is released and shows that state in its colours.
 * IsChecked and every colour property share one change callback. The callback recomputes the
 * border from the checked or unchecked colour, and it sets the text colour only when both text
 * colours are set. Because any of these changes runs the callback, the colours stay in step
 * whichever property is set first.
 */
namespace CoreRemoteController.SRC.Pages.Views.Controls;

internal partial class CheckedButton : Button
{
    /// <summary>
    /// These are declared before the properties that use them as defaults. Static fields initialise
    /// in text order, so moving them below would give those properties null defaults.
    /// </summary>
    private static Color Gray = Color.FromArgb("#404040");
    private static Color Gold = Color.FromArgb("#967649");

    /// <summary>
    /// Default values raise no change callback, so the border keeps the button's own colour until
    /// some watched property changes.
    /// </summary>
    public static readonly BindableProperty CheckedColorProperty = BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(CheckedButton), Gold, propertyChanged: DoCheckChanged ,defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty UnCheckedColorProperty = BindableProperty.Create(nameof(UnCheckedColor), typeof(Color), typeof(CheckedButton), Gray, propertyChanged: DoCheckChanged, defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// There is no default here: while either text colour is null, the callback leaves TextColor
    /// untouched.
    /// </summary>
    public static readonly BindableProperty CheckedColorTextProperty = BindableProperty.Create(nameof(CheckedColorText), typeof(Color), typeof(CheckedButton), null, propertyChanged: DoCheckChanged, defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty UnCheckedColorTextProperty = BindableProperty.Create(nameof(UnCheckedColorText), typeof(Color), typeof(CheckedButton), null, propertyChanged: DoCheckChanged, defaultBindingMode: BindingMode.OneWay);

    public Color CheckedColor
    {
        get { return (Color)GetValue(CheckedColorProperty); }
        set { SetValue(CheckedColorProperty, value); }
    }
    public Color UnCheckedColor
    {
        get { return (Color)GetValue(UnCheckedColorProperty); }
        set { SetValue(UnCheckedColorProperty, value); }
    }

    public Color CheckedColorText
    {
        get { return (Color)GetValue(CheckedColorTextProperty); }
        set { SetValue(CheckedColorTextProperty, value); }
    }

    public Color UnCheckedColorText
    {
        get { return (Color)GetValue(UnCheckedColorTextProperty); }
        set { SetValue(UnCheckedColorTextProperty, value); }
    }

    /// <summary>
    /// Example: with IsChecked true and CheckedColor gold, the border turns gold. If only
    /// CheckedColorText is set, the text keeps its current colour.
    /// </summary>
    private static void DoCheckChanged(BindableObject p_Bindable, object p_OldValue, object p_NewValue)
    {
        var l_Button = (CheckedButton)p_Bindable;
        l_Button.BorderColor = l_Button.IsChecked ? l_Button.CheckedColor : l_Button.UnCheckedColor; 
        if(l_Button.UnCheckedColorText != null && l_Button.CheckedColorText != null)
            l_Button.TextColor = l_Button.IsChecked ? l_Button.CheckedColorText : l_Button.UnCheckedColorText;
    }

    /// <summary>
    /// The default is false, so the first release sets it to true and repaints with the checked
    /// colours.
    /// </summary>
    public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckedButton), false, propertyChanged: DoCheckChanged);

    public bool IsChecked
    {
        get { return (bool)GetValue(IsCheckedProperty); }
        set { SetValue(IsCheckedProperty, value); }
    }

    public CheckedButton()
    {
        // Toggling is wired at construction, so every instance flips on release without any setup
        // from outside.
        Released += CheckedButton_Released;
        
    }

    /// <summary>
    /// Each release toggles once, and the assignment fires DoCheckChanged to repaint. The property
    /// has the default OneWay mode, so a bound source receives the new value only when the binding
    /// is declared TwoWay.
    /// </summary>
    private void CheckedButton_Released(object? sender, EventArgs e)
    {
        IsChecked = !IsChecked;
    }
}
