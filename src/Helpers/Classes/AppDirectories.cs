using System;
using System.IO;

namespace Helpers.Classes
{
    /// <summary>
    /// The application's folders. The install folder is the one the application runs from; the
    /// others live under the user's local application data and are created when first asked for.
    /// </summary>
    public static class AppDirectories
    {
        private static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PhotoBooth");

        public static string InstallFolder => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        /// <summary>
        /// Images and other resources shipped with the application.
        /// </summary>
        public static string Contents => Path.Combine(InstallFolder, "Contents");

        /// <summary>
        /// The application's own data folder: settings, the device id and the subscription cache.
        /// </summary>
        public static string Data => Ensure(DataFolder);

        /// <summary>
        /// The file holding the first part of the last subscription check (the rest is kept in the
        /// credential store's comment).
        /// </summary>
        public static string SubscriptionCache => Path.Combine(Data, "subscription.cache");

        public static string Temp => Ensure(Path.Combine(DataFolder, "Temp"));

        public static string Cache => Ensure(Path.Combine(DataFolder, "Cache"));

        public static string Videos => Ensure(Path.Combine(DataFolder, "Videos"));

        public static string Animated => Ensure(Path.Combine(DataFolder, "Animated"));

        public static string Boomerang => Ensure(Path.Combine(DataFolder, "Boomerang"));

        /// <summary>
        /// Print layouts of the events, one folder per event id.
        /// </summary>
        public static string Templates => Ensure(Path.Combine(DataFolder, "Templates"));

        /// <summary>
        /// The user's own (version 7) print layouts.
        /// </summary>
        public static string TemplatesV7 => Ensure(Path.Combine(DataFolder, "TemplatesV7"));

        /// <summary>
        /// Screen layouts of the events, one folder per event id and screen kind.
        /// </summary>
        public static string ScreenTemplates => Ensure(Path.Combine(DataFolder, "ScreenTemplates"));

        /// <summary>
        /// The user's own (version 7) screen layouts, one folder per screen kind.
        /// </summary>
        public static string ScreenTemplatesV7 => Ensure(Path.Combine(DataFolder, "ScreenTemplatesV7"));

        private static string Ensure(string folder)
        {
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
