using System.Globalization;

namespace CoreRemoteController.SRC.Converters;

/// <summary>
/// Null or an empty string is false, anything else true.
/// </summary>
public class ObjectToBoolConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string text)
            return !string.IsNullOrEmpty(text);
        return value != null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
