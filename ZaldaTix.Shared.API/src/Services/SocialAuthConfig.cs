namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// For social authenticate config variables
    /// </summary>
    public class SocialAuthConfig
    {
        /// <summary>
        /// Facebook app
        /// </summary>
        public SocialApp Facebook { get; set; }

        /// <summary>
        /// Google app
        /// </summary>
        public SocialApp Google { get; set; }
    }

    /// <summary>
    /// Social app for authentication
    /// </summary>
    public class SocialApp
    {
        /// <summary>
        /// AppId
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// secret
        /// </summary>
        public string AppSecret { get; set; }

        /// <summary>
        /// Provider address the token checks call (setting "url"; defaults to the provider's own)
        /// </summary>
        public string Url { get; set; }
    }
}
