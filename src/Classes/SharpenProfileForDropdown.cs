/*
 * Builds the fixed list of sharpening choices for a dropdown and maps a stored profile name back
 * to its enum value. Each entry pairs an enum value with a fixed internal Name and a localized
 * label taken from GlobalText.Instance. The name lookup rebuilds that list on every call and
 * matches on the internal Name, so the result does not depend on the interface language.
 */
using dslrBooth.Core.Enums;
using dslrBooth.Localization.Classes;
using System.Collections.Generic;
using System.Linq;

namespace dslrBooth.Core.Classes
{
    public class SharpenProfileForDropdown
    {
        #region Public static variables

        /// <summary>
        /// The None entry's Name is read from this field, so changing it also changes which name
        /// the lookup accepts.
        /// </summary>
        public static string NoneProfileName = "None";
        public static string StandardProfileName = "Standard";

        #endregion Public static variables

        #region Public properties

        public SharpenProfileEnum Id { get; set; }
        public string Name { get; set; }
        public string LocalizedName { get; set; }

        #endregion Public properties

        #region Public methods

        public static List<SharpenProfileForDropdown> GetSharpenProfilesForDropdown()
        {
            // A new list with new items is built on each call, ordered from None to High, and the
            // Medium entry is stored under StandardProfileName rather than "Medium".
            return new List<SharpenProfileForDropdown>
            {
                new SharpenProfileForDropdown()
                {
                    Id = SharpenProfileEnum.None,
                    Name = NoneProfileName,
                    LocalizedName = GlobalText.Instance.SharpenProfileName_None
                },
                new SharpenProfileForDropdown()
                {
                    Id = SharpenProfileEnum.Low,
                    Name = "Low",
                    LocalizedName = GlobalText.Instance.SharpenProfileName_Low
                },
                new SharpenProfileForDropdown()
                {
                    Id = SharpenProfileEnum.Medium,
                    Name = StandardProfileName,
                    LocalizedName = GlobalText.Instance.SharpenProfileName_Medium
                },
                new SharpenProfileForDropdown()
                {
                    Id = SharpenProfileEnum.High,
                    Name = "High",
                    LocalizedName = GlobalText.Instance.SharpenProfileName_High
                }
            };
        }

        public static SharpenProfileEnum GetSharpenProfileEnumByName(string profileName)
        {
            // The match is exact and case-sensitive on Name: "Standard" gives Medium, while
            // "Medium", "standard" or a localized label finds nothing.
            var profile = GetSharpenProfilesForDropdown().FirstOrDefault(p => p.Name == profileName);

            // Null, empty or unknown names fall back to None instead of throwing.
            if (profile == null)
            {
                return SharpenProfileEnum.None;
            }

            return profile.Id;
        }

        #endregion Public methods
    }
}
