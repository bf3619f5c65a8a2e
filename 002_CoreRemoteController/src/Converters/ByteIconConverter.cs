using System.Globalization;

namespace CoreRemoteController.SRC.Converters;

/// <summary>
/// Turns the icon bytes of a batch into an image; no bytes give no image.
/// </summary>
public class ByteIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is byte[] bytes && bytes.Length > 0)
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
