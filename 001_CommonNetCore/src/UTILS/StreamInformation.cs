/*
 * Describes one media stream for playback views: its metadata, source, state and timing. Position
 * and Duration are text views computed from the integer seconds in PositionValue and
 * DurationValue. Setting PositionValue raises notifications for both the number and its text. Two
 * instances count as equal when their Url matches.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Xml.Serialization;

namespace CommonNetCore.UTILS;
[Serializable]
public class StreamInformation: NotifyBase
{
    public StreamInformation()
    {
        StreamSource = StreamType.Unknown;
        State = StreamState.Stop;
        Thumbnail = "CoreMP.png";
    }
    public string Title { get; set; }
    public string Album { get; set; }
    public string Author { get; set; }
    public string Description { get; set; }
    public string Url { get; set; }
    public string Thumbnail { get; set; }
    public bool NoDescription { get; set; }
    public bool NoAuthor { get; set; }
    public string ViewCount { get; set; }
    public bool SuccesStarted { get; set; }
    public StreamType StreamSource { get; set; }
    public StreamState State { get; set; }
    public StreamContentType ContentType { get; set; }
    public string MemoryFileName { get; set; }
    public bool IsPlayFromMemory { get; set; }

    public string Resolution { get; set; }
    public string SampleRate { get; set; }


    [XmlIgnore]
    public bool IsStarted { get; set; }


    string m_SelectedColor;
    [XmlIgnore]
    public string SelectedColor { get { return m_SelectedColor; } set { m_SelectedColor = value; NotifyPropertyChanged(nameof(SelectedColor)); } }
    /// <summary>
    /// File streams take the extension from Url, other known sources take it from MemoryFileName,
    /// and anything else reports "unknown".
    /// </summary>
    [XmlIgnore]
    public string FileExtension { get 
        {
            if(!string.IsNullOrEmpty(Url)&&StreamSource==StreamType.File)
            {
                return Path.GetExtension(Url)!;
            }
            else if (!string.IsNullOrEmpty(MemoryFileName) && StreamSource != StreamType.File && StreamSource != StreamType.Unknown)
            {
                return Path.GetExtension(MemoryFileName) ??string.Empty;
            }
            return "unknown";
        } 
    }
    public string StateString { get { return State.ToString(); } }

    string m_Position;

    /// <summary>
    /// The getter always recomputes from PositionValue, so a value written here is stored but never
    /// read back.
    /// </summary>
    public string Position
    {
        get { return ConvertToTimeString( PositionValue); }
        set { m_Position = value; NotifyPropertyChanged(nameof(Position)); }
    }

    public string Duration
    {
        get { return ConvertToTimeString(DurationValue); }
    }

    /// <summary>
    /// Seconds are added to midnight of day one and shown as "HH:mm:ss" once an hour is reached,
    /// else as "mm:ss". For example, 125 gives "02:05" and 3725 gives "01:02:05", while zero or a
    /// negative value gives "00:00".
    /// </summary>
    string ConvertToTimeString(int p_SecondValue)
    {
        string strTime = "";
        DateTime dt = new DateTime(1, 1, 1, 0, 0, 0);
        if (p_SecondValue > 0)
        {
            dt = dt.AddSeconds(p_SecondValue);
        }

        if (dt.Hour > 0)
        {
            strTime = dt.ToString("HH:mm:ss");
        }
        else
        {
            strTime = dt.ToString("mm:ss");
        }
        return strTime;
    }

    int m_PosValue;
    public int PositionValue 
    {
        get { return m_PosValue; }
        set
        {
            m_PosValue= value;
            // Writing Position here is what raises its change notification whenever the playback
            // position moves.
            Position = ConvertToTimeString(m_PosValue);
            NotifyPropertyChanged(nameof(PositionValue));
        } 
    }

    public int DurationValue { get; set; }
    [XmlIgnore]
    public double FoundRate { get; set; }
    [XmlIgnore]
    public string ID { get; set; }
    public string Quality { get; set; }

    /// <summary>
    /// Only code inside this assembly can set the image bytes.
    /// </summary>
    [XmlIgnore]
    public byte[] ThumbnailImageData
    {
        get;
        internal set;
    }

    /// <summary>
    /// Equality rests on Url alone, and all other fields are ignored.
    /// </summary>
    public bool IsEqual(StreamInformation p_Info)
    {
        return Url == p_Info.Url;
    }
    public override bool Equals(object? obj)
    {
        return obj is StreamInformation info && IsEqual(info);
    }
}
