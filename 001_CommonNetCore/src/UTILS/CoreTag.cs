/*
 * Core tag values, implicitly numbered from THIRD_APPLICATION (0) to ITEM (4).
 */
namespace CommonNetCore.UTILS
{
    public enum CoreTag
    {
        THIRD_APPLICATION,
        SW_UPDATE_VERSION,
        SW_UPDATE_VERSION_BETA,
        SW_UPDATE_LOCATION,

        ITEM,

    }

}
