using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Helpers
{
    /// <summary>
    /// File and folder operations that retry while another process still holds a file.
    /// </summary>
    public static class DirectoryUtility
    {
        public static void CreateDirectoryAndMakeSureItExists(string directory)
        {
            Directory.CreateDirectory(directory);
            while (!Directory.Exists(directory))
                Thread.Sleep(10);
        }

        public static void DeleteFiles(List<string> files, int retryDelayMilliseconds, int retryCount)
        {
            foreach (var file in files)
                DeleteFile(file, retryDelayMilliseconds, retryCount);
        }

        /// <summary>
        /// Deletes the file if it exists, trying again after the delay while it is locked.
        /// Returns false when it could not be deleted.
        /// </summary>
        public static bool DeleteFile(string file, int retryDelayMilliseconds = 150, int retryCount = 5)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    if (File.Exists(file))
                        File.Delete(file);
                    return true;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    if (attempt >= retryCount)
                        return false;
                    Thread.Sleep(retryDelayMilliseconds);
                }
            }
        }

        public static double GetFileSizeInMB(string file)
        {
            return new FileInfo(file).Length / (1024.0 * 1024.0);
        }
    }
}
