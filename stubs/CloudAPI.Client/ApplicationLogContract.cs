// Stands in for the cloud API client's ApplicationLogContract (a generated HTTP client of the cloud server, not served here): the log body; 007 reads no member.
namespace ZaldaTix.CloudAPI.Client.Model
{
    public class ApplicationLogContract
    {
    }
}
