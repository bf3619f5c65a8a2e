/*
 * Serializable file categories, where Unknown (0) is the default value.
 */
namespace CommonNetCore.UTILS
{
    [Serializable]
    public enum FileType
    {
        Unknown,
        Folder,
        Data,
        Music,
        Photo,
        CoreClient,
        CoreServer
    }
}
