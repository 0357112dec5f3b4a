using System;

namespace ZaldaTix.Local.Common
{
    public static class URLHelper
    {
        /// <summary>
        /// Takes scheme, host and port from newHost and keeps the path and query of url.
        /// </summary>
        public static Uri ReplaceHost(Uri url, string newHost)
        {
            var host = new Uri(newHost);
            return new UriBuilder(url) { Scheme = host.Scheme, Host = host.Host, Port = host.Port }.Uri;
        }
    }
}
