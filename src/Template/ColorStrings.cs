/*
 * Converts WPF color strings, such as names or hex values, into eight-digit #AARRGGBB hex so
 * stored element colors share one format.
 */
using System;
using System.Windows.Media;

namespace dslrBooth.Core.Template;

public class ColorStrings
{
    #region Constant and Static Fields

    /// <summary>
    /// The black.
    /// </summary>
    public const string Black = "#FF000000";

    /// <summary>
    /// The white.
    /// </summary>
    public const string White = "#FFFFFFFF";
    #endregion

    #region Public Methods

    public static string ConverToHex(string color)
    {
        try
        {
            // Empty input and any string WPF cannot parse both fall back to opaque white instead
            // of throwing.
            if (color == "")
                return White;

            var c = (Color)ColorConverter.ConvertFromString(color);
            // Alpha comes first, then each channel as two uppercase hex digits: "Black" gives
            // #FF000000.
            return "#" + c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }
        catch (Exception)
        {
            return White;
        }
    }

    #endregion
}
