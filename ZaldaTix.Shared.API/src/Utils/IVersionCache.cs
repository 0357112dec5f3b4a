/*
 * Declares reading a string value by key and removing a key.
 */
namespace ZaldaTix.Shared.API.Utils
{
    public interface IVersionCache
    {
        string Get(string key);
        void Remove(string key);
    }
}
