using System;

namespace ZaldaTix.Shared.API
{
    /// <summary>
    /// AES key and IV as Base64 text, as LocationService stores them on a location.
    /// </summary>
    public class EncryptionOptions
    {
        public string Key { get; set; }
        public string IV { get; set; }

        public byte[] Base64Key => Convert.FromBase64String(Key);
        public byte[] Base64IV => Convert.FromBase64String(IV);
    }
}
