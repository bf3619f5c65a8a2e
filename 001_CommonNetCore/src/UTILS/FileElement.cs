/*
 * Describes one file or folder entry for listing and transfer, with a bindable selection flag and
 * an optional attached FileBlock. GetElementFromPath builds an entry from a raw path. It chooses
 * Music, Photo or Data from the extension and keeps only the last path segment as PathString.
 * Setting IsSelected also pushes the matching checked or unchecked text through SelectedString, so
 * both bound values notify.
 */
using CommonNetCore.UTILS;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using static System.Net.Mime.MediaTypeNames;

namespace CommonNetCore.UTILS;
[Serializable]
public class FileElement: NotifyBase
{
    public FileType TypeOfPath { get; set; }
    public FileType Location { get; set; }
    [XmlIgnore]
    public string TypeOfPathString { get { return TypeOfPath.ToString(); } }
    public string PathString { get; set; }
    public string ParentPath { get; set; }
    /// <summary>
    /// The extension lists are searched by substring after lowering, so the spaces and commas in
    /// them do not affect matching.
    /// </summary>
    public static readonly string AudioFiles = ".AAC .ALAC .APE .FLAC .M4A .MP4 .MP3 .OGG .OPUS .WAV .WMA .WEBM";
    public static readonly string ImageFiles = ".jpg, .jpeg, .jpe .jif, .jfif, .jfi .png .gif .webp .tiff, .tif .bmp, .dib .heif, .heic .ind, .indd, .indt .jp2, .j2k, .jpf, .jpx, .jpm, .mj2";
    bool m_IsSelected;

    public string m_SelectedString;

    [XmlIgnore]
    public bool IsSelected 
    { 
        get
        {
            return m_IsSelected;

        }
        set
        {
            m_IsSelected = value;
            if (m_IsSelected)
            {
                SelectedString = "checked";
            }
            else
            {
                SelectedString = "unchecked";
            }
            NotifyPropertyChanged(nameof(IsSelected));
        }
    }
    /// <summary>
    /// The getter always derives its text from IsSelected, while the setter only stores the value
    /// and raises the notification.
    /// </summary>
    [XmlIgnore]
    public string SelectedString
    {
        get
        {
            if (IsSelected)
            {
                return "checked";
            }
            else
            {
                return "unchecked";
            }
        }
        set
        {
            m_SelectedString = value;
            NotifyPropertyChanged(nameof(SelectedString));
        }
    }

    public FileBlock? Block { get; set; }


    public FileElement()
    {
        TypeOfPath=FileType.Unknown;

    }
    public static FileElement GetElementFromPath(string? p_Path)
    {
        FileElement elt= new FileElement();
        string? itemName=Path.GetExtension(p_Path);
        // A path with no extension, such as a bare folder name, becomes Data and keeps its plain
        // file name.
        if (string.IsNullOrEmpty(itemName))
        {
            elt.TypeOfPath = FileType.Data;
            itemName=Path.GetFileName(p_Path);
        }
        else
        {
            List<string>? pathParts = p_Path.Split(['/', '\\'],StringSplitOptions.RemoveEmptyEntries).ToList();
            if (pathParts != null && pathParts.Count > 0)
            {
                // Example: "music/song.MP3" has extension ".MP3", which lowered is found in the
                // lowered audio list, so it becomes Music and PathString becomes "song.MP3".
                if (AudioFiles.ToLower().Contains(itemName!.ToLower()))
                {
                    elt.TypeOfPath = FileType.Music;
                }
                else if (ImageFiles.ToLower().Contains(itemName!.ToLower()))
                {
                    elt.TypeOfPath = FileType.Photo;
                }
                else
                {
                    elt.TypeOfPath = FileType.Data;
                }

                itemName = pathParts.Last();
            }
        }

        // Any directory separators still left in the name are stripped before it is stored.
        elt.PathString = itemName!.Replace(Path.DirectorySeparatorChar.ToString(), "");

        return elt;
    }
}
