/*
 * Enumerates two processing kinds, green screen and final image.
 */
namespace dslrBooth.Core.Classes
{
    public enum ProcessType
    {
        GreenScreen,
        FinalImage

    }
}
