/*
 * Declares a store that registers values of any type under string keys and exposes them as one
 * dictionary of objects.
 */
using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Debug purpose only
    /// </summary>
    public interface IDebugService
    {
        void RegisterResponse<T>(string key, T value);

        Dictionary<string, object> GetRegisteredResponses { get; }
    }
}
