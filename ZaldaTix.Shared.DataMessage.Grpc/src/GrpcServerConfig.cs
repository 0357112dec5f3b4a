/*
 * Holds a single settable Url string, with no validation or default.
 */
namespace ZaldaTix.Shared.DataMessage.Grpc
{
    public class GrpcServerConfig
    {
        public string Url { get; set; }
    }
}
