namespace Helpers.Enums
{
    /// <summary>
    /// The booth's screen layouts, one folder kind each.
    /// </summary>
    public enum BoothAssetTypeEnum
    {
        PreferencesScreenEventable,
        PreferencesScreenGreeting,
        PreferencesScreenMail
    }
}
