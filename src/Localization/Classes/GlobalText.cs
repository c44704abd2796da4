/*
 * General English strings for messages, file dialog filters and sharpening profile names, reached
 * through the shared Instance; each is a settable property whose initial value is its English
 * text, so any text can be overwritten at run time.
 */
namespace dslrBooth.Localization.Classes
{
    /// <summary>
    /// The application's general strings, in English.
    /// </summary>
    public class GlobalText
    {
        public static GlobalText Instance { get; } = new GlobalText();

        public string OpenFileDialogFilter_Image_files { get; set; } = "Image files";
        public string Error_Message_The_selected_image_is_too_large { get; set; } = "The selected image is too large.";
        /// <summary>
        /// The braces are plain text, not interpolation, so whoever shows this string must replace
        /// {extensions} itself.
        /// </summary>
        public string AssetManagerLabel_Supported_file_types { get; set; } = "Supported file types: {extensions}";
        public string SharpenProfileName_None { get; set; } = "None";
        public string SharpenProfileName_Low { get; set; } = "Low";
        public string SharpenProfileName_Medium { get; set; } = "Medium";
        public string SharpenProfileName_High { get; set; } = "High";
        /// <summary>
        /// RegistrationTests expects sign-up to report exactly this text when the address is
        /// already taken.
        /// </summary>
        public string Error_Message_User_already_exists_please_login_instead { get; set; } = "User already exists, please login instead.";
        public string Error_Message_Invalid_email_address { get; set; } = "Invalid email address.";
        public string Error_Message_An_account_with_this_email_address_already_exists { get; set; } = "An account with this email address already exists.";
        public string Warning_Message_Invalid_video_file_specified { get; set; } = "Invalid video file specified.";
        /// <summary>
        /// {maxVideoLengthInSeconds} likewise stays literal for the caller to fill in.
        /// </summary>
        public string Warning_Message_The_video_s_duration_is_longer_than_the_maximum_duration_of_maxVideoLengthInSeconds_seconds { get; set; } = "The video's duration is longer than the maximum duration of {maxVideoLengthInSeconds} seconds.";
        public string Warning_Message_Invalid_MP3_file_specified { get; set; } = "Invalid MP3 file specified.";
    }
}
