/*
 * Three GIF modes, numbered 0 to 2 by declaration order.
 */
namespace dslrBooth.Core.Classes
{
    public enum GifModeEnum
    {
        Regular,
        Large,
        Square
    }
}
