// Stands in for the cloud API client's Configuration (a generated HTTP client of the cloud server, not served here): where the cloud API is.
namespace ZaldaTix.CloudAPI.Client.Client
{
    public class Configuration
    {
        /// <summary>Base URL of the cloud API, e.g. "http://localhost:5080".</summary>
        public string BasePath { get; set; }
    }
}
