/*
 * Holds an import status string alongside shared constants naming the possible status values that
 * callers can compare against Status.
 */
namespace ZaldaTix.Local.API
{
    public class DataImportStatus
    {
        public string Status { get; set; }

        public static string Fail = "FAIL";
        public static string UpToDate = "UP_TO_DATE";
        public static string NotSync = "NOT_SYNC";
        public static string DownloadFail = "DOWNLOAD_FAILED";
        public static string FileExpire = "FILE_EXPIRED";
    }
}
