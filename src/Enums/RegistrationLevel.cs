/*
 * Registration levels, numbered explicitly 0 to 3, each with a display text in its Description
 * attribute.
 */
using System.ComponentModel;

namespace dslrBooth.Core.Enums
{
    public enum RegistrationLevel
    {
        [Description("Demo")]
        Demo = 0,
        /// <summary>
        /// Displays as "Expired Demo", with the words in the reverse order of the name.
        /// </summary>
        [Description("Expired Demo")]
        DemoExpired = 1,
        [Description("Standard Edition")]
        Standard = 2,
        [Description("Professional Edition")]
        Professional = 3
    }
}
