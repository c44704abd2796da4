/*
 * Five keyboard choices, three for Windows 10 and two for Windows 7, numbered 0 to 4.
 */
namespace dslrBooth.Core.Classes
{
    public enum VirtualKeyboardOptionEnum
    {
        Windows10UseWindows10Keyboard,
        Windows10UseWindows10UsingAlternateMethod,
        Windows10UseDslrBoothBuiltInEnglishKeyboard,
        Windows7UseDslrBoothKeyboard,
        Windows7DontUseDslrBoothKeyboard
    }
}
