using System;

namespace ZaldaTix.Shared.Contract
{
    /// <summary>
    /// Notice that a database export for a location can be downloaded until ExpireOn.
    /// </summary>
    public class DbExportReady
    {
        public DbExportReady(Guid locationTenantIdentifierID, Uri downloadUrl, DateTime expireOn, string checkSum)
        {
            LocationTenantIdentifierID = locationTenantIdentifierID;
            DownloadUrl = downloadUrl;
            ExpireOn = expireOn;
            CheckSum = checkSum;
        }

        public Guid LocationTenantIdentifierID { get; }
        public Uri DownloadUrl { get; set; }
        public DateTime ExpireOn { get; }
        public string CheckSum { get; }
    }
}
