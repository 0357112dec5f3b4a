using System;

namespace ZaldaTix.Tests
{
    /// <summary>A fresh PostgreSQL database name per call on the local server that .ci/run starts.</summary>
    public static class TestDatabase
    {
        public static string NewConnectionString(string prefix) =>
            $"Host=localhost;Username=postgres;Password=postgres;Database=zt_{prefix.ToLowerInvariant()}_{Guid.NewGuid().ToString("N").Substring(0, 12)}";
    }
}
