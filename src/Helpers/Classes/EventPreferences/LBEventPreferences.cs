using System;
using System.IO;
using System.Linq;

namespace Helpers.Classes.EventPreferences
{
    /// <summary>
    /// Conversions between the designers' values and the event preferences' (themes') values.
    /// </summary>
    public static class LBEventPreferences
    {
        /// <summary>
        /// File-name starts of the start screen's own image and button photo files.
        /// </summary>
        public const string StartScreenImageFileNamePrefix = "StartScreenImage_";
        public const string StartScreenButtonPhotoFileNamePrefix = "StartScreenButtonPhoto_";

        /// <summary>
        /// Start of the URL of an asset that comes with a screen-designer theme.
        /// </summary>
        public const string ScreenEditorThemeAssetUrlPrefix = "theme://";

        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

        /// <summary>
        /// "#RRGGBB" becomes the opaque "#FFRRGGBB"; any other text is returned unchanged.
        /// </summary>
        public static string ConvertRGBColorToARGB(string rgbColor)
        {
            return rgbColor != null && rgbColor.Length == 7 && rgbColor[0] == '#' ? "#FF" + rgbColor.Substring(1) : rgbColor;
        }

        /// <summary>
        /// "#AARRGGBB" loses its alpha and becomes "#RRGGBB"; any other text is returned unchanged.
        /// </summary>
        public static string ConvertARGBColorToRGB(string argbColor)
        {
            return argbColor != null && argbColor.Length == 9 && argbColor[0] == '#' ? "#" + argbColor.Substring(3) : argbColor;
        }

        /// <summary>
        /// True for the name of an image file (by its extension).
        /// </summary>
        public static bool IsLocalImageFile(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && ImageExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant());
        }

        /// <summary>
        /// The asset id is the last path segment of the asset's URL (query left out); empty for
        /// an empty URL.
        /// </summary>
        public static string GetEventAssetIdFromUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return string.Empty;
            var path = uri.Split('?', '#')[0].TrimEnd('/');
            return Uri.UnescapeDataString(path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1));
        }
    }
}
