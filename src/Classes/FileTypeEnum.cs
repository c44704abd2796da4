/*
 * Lists the kinds of output file, each tagged with a lowercase Description text that
 * System.ComponentModel can read.
 */
using System.ComponentModel;

namespace dslrBooth.Core.Classes
{
    public enum FileTypeEnum
    {
        [Description("animation")] Animated,
        [Description("greenscreen")] GreenScreen,
        [Description("original")] Original,
        [Description("print")] Print,
        /// <summary>
        /// Single carries the text "photo", so its name and description differ.
        /// </summary>
        [Description("photo")] Single,
        [Description("video")] Video,
        [Description("boomerang")] Boomerang
    }
}
