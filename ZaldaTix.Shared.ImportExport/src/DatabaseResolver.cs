using System;
using System.IO;
using ZaldaTix.Shared.Contract;

namespace ZaldaTix.Shared.ImportExport
{
    /// <summary>
    /// Unzips a database export with the password into a folder of its own, and tells whether the file's
    /// checksum is the one the export notice gave. A wrong password throws from DataCompress.
    /// </summary>
    public class DatabaseResolver : IDatabaseResolver
    {
        public DatabaseResolver(string password, Stream zipFile, DbExportReady dbExportReady)
        {
            DatabasePath = Path.Combine(Path.GetTempPath(), "cloudDB", dbExportReady.LocationTenantIdentifierID.ToString("N"));
            EnsureCreateDatabaseFolder();
            DatabaseName = DataCompress.DecompressFile(zipFile, password, DatabasePath);
            IsValidData = string.Equals(Checksum.Get(DatabaseFullPath), dbExportReady.CheckSum, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsValidData { get; }
        public string DatabaseName { get; }
        public string DatabasePath { get; }
        public string DatabaseFullPath => Path.Combine(DatabasePath, DatabaseName);

        public void EnsureCreateDatabaseFolder()
        {
            Directory.CreateDirectory(DatabasePath);
        }

        public void DeleteDatabase()
        {
            File.Delete(DatabaseFullPath);
        }
    }
}
