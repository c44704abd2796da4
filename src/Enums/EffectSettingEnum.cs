/*
 * Effect settings start at 1, so a default value of 0 names no member.
 */
namespace dslrBooth.Core.Enums
{
    public enum EffectSettingEnum
    {
        No = 1,
        Automatically = 2,
        Ask = 3
    }
}
