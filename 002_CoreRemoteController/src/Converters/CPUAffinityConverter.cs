using System.Globalization;

namespace CoreRemoteController.SRC.Converters;

/// <summary>
/// Names the cores set in a CPU affinity bit mask (bit 0 is core 0).
/// </summary>
public class CPUAffinityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not int mask)
            return string.Empty;
        var cores = new List<int>();
        for (int core = 0; core < 32; core++)
        {
            if ((mask & (1 << core)) != 0)
                cores.Add(core);
        }
        return cores.Count == 0 ? "No core" : "Cores: " + string.Join(", ", cores);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
