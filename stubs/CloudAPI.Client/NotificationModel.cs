// Stands in for the cloud API client's NotificationModel (a generated HTTP client of the cloud server, not served here): the notification body; 007 reads no member.
namespace ZaldaTix.CloudAPI.Client.Model
{
    public class NotificationModel
    {
    }
}
