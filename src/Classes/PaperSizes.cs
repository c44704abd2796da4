using System.Collections.Generic;
using System.Drawing.Printing;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// The print sizes the layout designer offers, in pixels at 300 dpi (width x height as the
    /// printer feeds the paper). Entry 1, 4x6, is the size a layout falls back to. The 2x6 strip
    /// is fed as 6x2 (1800 x 600), which a layout turns to orientation 1.
    /// </summary>
    public static class PaperSizes
    {
        public static List<PaperSize> List { get; } = new List<PaperSize>
        {
            new PaperSize("2x6", 1800, 600),
            new PaperSize("4x6", 1200, 1800),
            new PaperSize("5x7", 1500, 2100),
            new PaperSize("6x8", 1800, 2400),
            new PaperSize("8x10", 2400, 3000)
        };
    }
}
