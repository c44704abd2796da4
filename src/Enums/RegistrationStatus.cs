/*
 * Registration outcomes, numbered explicitly 0 to 4, each with a Description text equal to its
 * name.
 */
using System.ComponentModel;

namespace dslrBooth.Core.Enums
{
    public enum RegistrationStatus
    {
        /// <summary>
        /// At 0, Expired is also this type's default value.
        /// </summary>
        [Description("Expired")]
        Expired = 0,
        [Description("Valid")]
        Valid = 1,
        [Description("Pirated")]
        Pirated = 2,
        [Description("Unknown")]
        Unknown = 3,
        [Description("AboveQuota")]
        AboveQuota = 4,
    }
}
