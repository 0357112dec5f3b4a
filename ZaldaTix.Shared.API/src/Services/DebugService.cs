using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Debug purpose only: keeps the values registered during one request, keyed by name.
    /// </summary>
    public class DebugService : IDebugService
    {
        private readonly Dictionary<string, object> _responses = new Dictionary<string, object>();

        public Dictionary<string, object> GetRegisteredResponses => _responses;

        public void RegisterResponse<T>(string key, T value)
        {
            _responses[key] = value;
        }
    }
}
