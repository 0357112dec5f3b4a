using System.Threading.Tasks;

namespace ZaldaTix.Shared.Data.DataContexts
{
    /// <summary>
    /// A new row of T holding its defaults (property initialisers), not yet added to the context.
    /// </summary>
    public static class DefaultBuilder
    {
        public static Task<T> Build<T>(DefaultDbContext context) where T : class, new()
        {
            return Task.FromResult(new T());
        }
    }
}
