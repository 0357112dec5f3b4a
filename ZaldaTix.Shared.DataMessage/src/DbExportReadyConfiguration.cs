/*
 * Message queue settings for the export-ready message; it adds nothing to its base class.
 */
namespace ZaldaTix.Shared.DataMessage
{
    public class DbExportReadyConfiguration : MessageQueueConfiguration
    {
    }
}
