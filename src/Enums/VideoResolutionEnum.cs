/*
 * Two video resolutions; each name holds its pixel size, and 0 is 1280x720.
 */
namespace dslrBooth.Core.Enums
{
    public enum VideoResolutionEnum
    {
        HD_1280x720 = 0,
        FullHD_1920x1080 = 1
    }
}
