namespace Helpers.Enums
{
    /// <summary>
    /// Kinds of event asset a screen designer creates; the kind opens the asset's id.
    /// </summary>
    public enum EventAssetTypeEnum
    {
        NewScreenMail,
        NewScreenEventable,
        NewScreenGreeting
    }
}
