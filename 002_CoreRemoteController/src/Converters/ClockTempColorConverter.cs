using System.Globalization;

namespace CoreRemoteController.SRC.Converters;

/// <summary>
/// Colours an oscillator temperature (°C): no reading gray, still warming up white, at working
/// temperature gold, overheated red.
/// </summary>
public class ClockTempColorConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        double temperature = value == null ? 0 : System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
        if (temperature <= 0)
            return Color.FromArgb("#404040");
        if (temperature < 50)
            return Color.FromArgb("#E0E0E0");
        if (temperature <= 85)
            return Color.FromArgb("#967649");
        return Colors.Red;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
