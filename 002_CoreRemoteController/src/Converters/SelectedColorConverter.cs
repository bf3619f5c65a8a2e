using System.Globalization;

namespace CoreRemoteController.SRC.Converters;

/// <summary>
/// A selected (true) state shows gold, any other state gray.
/// </summary>
public class SelectedColorConverter : IValueConverter
{
    private static readonly Color Gold = Color.FromArgb("#967649");
    private static readonly Color Gray = Color.FromArgb("#404040");

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        Color color = value is bool selected && selected ? Gold : Gray;
        if (targetType == typeof(Brush))
            return new SolidColorBrush(color);
        return color;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
