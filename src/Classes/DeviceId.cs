using System;
using System.IO;
using Helpers.Classes;

namespace dslrBooth.Core.Classes
{
    /// <summary>
    /// This machine's id for the account service. It is made once and then kept in the data
    /// folder. After a change of id scheme the hash of the old id waits in a second file until
    /// the service has answered the migration handshake.
    /// </summary>
    public static class DeviceId
    {
        private static string IdFile => Path.Combine(AppDirectories.Data, "device_id");
        private static string PendingMigrationFile => Path.Combine(AppDirectories.Data, "device_id_pending_migration");

        public static string Value()
        {
            if (!File.Exists(IdFile))
                File.WriteAllText(IdFile, Guid.NewGuid().ToString("N"));
            return File.ReadAllText(IdFile).Trim();
        }

        public static string TryReadPendingMigrationLegacyHash()
        {
            return File.Exists(PendingMigrationFile) ? File.ReadAllText(PendingMigrationFile).Trim() : string.Empty;
        }

        public static void ClearPendingMigration()
        {
            File.Delete(PendingMigrationFile);
        }
    }
}
