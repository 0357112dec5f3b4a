using Ionic.Zip;
using System;
using System.IO;

namespace ZaldaTix.Shared.ImportExport
{
    public static class DataCompress
    {
        /// <summary>
        /// Compress the db file
        /// </summary>
        /// <param name="databaseFullPath">The full path to the db file: {Path}/{db_name}</param>
        /// <param name="password"></param>
        /// <returns>return a byte array of file after compressing</returns>
        public static byte[] CompressFile(string databaseFullPath, string password)
        {
            byte[] result = Array.Empty<byte>();
            using (var zipClient = new ZipFile())
            {
                var zipStream = new MemoryStream();
                zipStream.Seek(0, SeekOrigin.Begin);
                zipClient.Password = password;
                // WinZip AES-256 instead of the weak legacy zip cipher; ExtractWithPassword reads both.
                zipClient.Encryption = EncryptionAlgorithm.WinZipAes256;
                // An empty directory path stores the file at the archive root, so the entry name
                // is the bare file name.
                zipClient.AddFile(databaseFullPath, string.Empty);
                zipClient.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                zipClient.Save(zipStream);

                // ToArray copies the whole buffer whatever the position, so the array holds the
                // complete archive.
                zipStream.Position = 0;

                result = zipStream.ToArray();

                zipStream.Close();
            }

            return result;
        }

        /// <summary>
        /// Read a compressed stream, unzip and save to specified path
        /// </summary>
        /// <param name="zipFile">Compressed stream</param>
        /// <param name="password"></param>
        /// <param name="destinationPath">If it is null or empty, the unzipped file will be saved to /cloundDB</param>
        /// <returns>return the file name of the extracted entry</returns>
        public static string DecompressFile(Stream zipFile, string password, string destinationPath)
        {
            MemoryStream tmpZipFile = new MemoryStream();
            zipFile.CopyTo(tmpZipFile);
            tmpZipFile.Seek(0, SeekOrigin.Begin);
            using var zipClient = Ionic.Zip.ZipFile.Read(tmpZipFile);
            // Only the first entry is read and extracted; any other entries are ignored, and an
            // empty archive fails here.
            var entry = zipClient[0];
            if (string.IsNullOrEmpty(destinationPath))
            {
                destinationPath = "/cloundDB";
            }
            // The entry name comes from the archive, so it is checked before extracting to keep
            // "../" names from writing outside the destination.
            if (!IsInsideFolder(destinationPath, entry.FileName))
            {
                throw new InvalidDataException($"Zip entry '{entry.FileName}' resolves outside of the destination folder.");
            }
            entry.ExtractWithPassword(destinationPath, ExtractExistingFileAction.OverwriteSilently, password);
            return entry.FileName;
        }

        private static bool IsInsideFolder(string folder, string entryName)
        {
            var basePath = Path.GetFullPath(folder);
            var targetPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            // The trailing separator stops a sibling such as "/data2" from matching a base of
            // "/data".
            var basePrefix = basePath.EndsWith(Path.DirectorySeparatorChar) ? basePath : basePath + Path.DirectorySeparatorChar;
            // Ordinal comparison matches paths case-sensitively, so a casing difference counts as
            // outside.
            return targetPath.StartsWith(basePrefix, StringComparison.Ordinal);
        }
    }
}
