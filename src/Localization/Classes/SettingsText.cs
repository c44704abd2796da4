namespace dslrBooth.Localization.Classes
{
    /// <summary>
    /// The settings' default texts, in English.
    /// </summary>
    public class SettingsText
    {
        public static SettingsText Instance { get; } = new SettingsText();

        public string DefaultTextBackButtonOnSurvey { get; set; } = "Back";
        public string DefaultTextDone { get; set; } = "Done";
    }
}
