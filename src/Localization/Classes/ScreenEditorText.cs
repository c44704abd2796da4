/*
 * English labels for the screen designer's elements and buttons, held as settable properties on
 * one shared Instance whose initial values are the English texts.
 */
namespace dslrBooth.Localization.Classes
{
    /// <summary>
    /// The screen designer's strings, in English.
    /// </summary>
    public class ScreenEditorText
    {
        /// <summary>
        /// Created once when the type is first used; the property has no setter, so callers all
        /// share this object and change only its texts.
        /// </summary>
        public static ScreenEditorText Instance { get; } = new ScreenEditorText();

        public string ScreenEditorLabel_Email { get; set; } = "Email";
        public string ScreenEditorLabel_Print { get; set; } = "Print";
        public string ScreenEditorLabel_Sms { get; set; } = "SMS";
        public string ScreenEditorLabel_QR_code { get; set; } = "QR code";
        public string ScreenEditorLabel_WhatsApp { get; set; } = "WhatsApp";
        public string ScreenEditorLabel_Retake_button { get; set; } = "Retake button";
        /// <summary>
        /// Names ending in Uppercase already hold capitalized text, so no case change is needed
        /// where they are shown.
        /// </summary>
        public string ScreenEditorLabel_Final_Photo_Video_Uppercase { get; set; } = "FINAL PHOTO/VIDEO";
        public string ScreenEditorLabel_Live_view_Uppercase { get; set; } = "LIVE VIEW";
        public string ScreenEditorLabel_Start_360_Slow_mo_Session_Button { get; set; } = "Start 360/Slow-mo Session Button";
        public string ScreenEditorLabel_Start_GIF_Session_Button { get; set; } = "Start GIF Session Button";
        public string ScreenEditorLabel_Start_Photo_Session_Button { get; set; } = "Start Photo Session Button";
        public string ScreenEditorLabel_Start_Video_Session_Button { get; set; } = "Start Video Session Button";
        /// <summary>
        /// These button labels hold only the verb, without the word button.
        /// </summary>
        public string ScreenEditorLabel_Browse_button { get; set; } = "Browse";
        public string ScreenEditorLabel_Unlock_button { get; set; } = "Unlock";
        public string ScreenEditorLabel_Guest_QR_code { get; set; } = "Guest QR code";
        public string ScreenEditorLabel_Scan_to_pay { get; set; } = "Scan to pay";
    }
}
