/*
 * Checks that looking up each of the four dropdown sharpen profiles by name gives back its own Id,
 * and that a name matching none of them gives SharpenProfileEnum.None.
 */
using dslrBooth.Core.Classes;
using dslrBooth.Core.Enums;
using Xunit;

namespace Core.Tests
{
    public class SharpenProfileTests
    {
        [Fact]
        public void Lookup_by_name_finds_each_dropdown_profile_and_not_an_unknown_one()
        {
            var profiles = SharpenProfileForDropdown.GetSharpenProfilesForDropdown();
            Assert.Equal(4, profiles.Count);
            foreach (var profile in profiles)
                Assert.Equal(profile.Id, SharpenProfileForDropdown.GetSharpenProfileEnumByName(profile.Name));
            Assert.Equal(SharpenProfileEnum.None, SharpenProfileForDropdown.GetSharpenProfileEnumByName("standard"));
        }
    }
}
