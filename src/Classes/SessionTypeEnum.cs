/*
 * Lists session kinds; the first four carry display text through Description attributes.
 */
using System.ComponentModel;

namespace dslrBooth.Core.Classes
{
    
    public enum SessionTypeEnum
    {
        [Description("Print Only")]
        PrintOnly,
        [Description("Print + GIF")]
        PrintAndGIF,
        [Description("GIF Only")]
        OnlyGIF,
        /// <summary>
        /// Video is fixed at 4, leaving 3 unused, so SlowMoOr360 takes 5.
        /// </summary>
        [Description ("Video")]
        Video = 4,
        SlowMoOr360
    }
}
