/*
 * Sharpening levels from None at 0 up to High at 3.
 */
namespace dslrBooth.Core.Enums
{
    public enum SharpenProfileEnum
    {
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3
    }
}
