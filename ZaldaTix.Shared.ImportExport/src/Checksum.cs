/*
 * Computes the MD5 digest of a file's contents and returns it as lowercase hexadecimal text with
 * no separators.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace ZaldaTix.Shared.ImportExport
{
    public static class Checksum
    {
        /// <summary>
        /// get a small file checksum
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string Get(string filename)
        {
            using var md5 = MD5.Create();
            using var stream = File.OpenRead(filename);
            // BitConverter produces dash-separated uppercase pairs such as "0A-1B"; the Replace
            // and lowercase steps turn that into "0a1b".
            return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
        }
    }
}
