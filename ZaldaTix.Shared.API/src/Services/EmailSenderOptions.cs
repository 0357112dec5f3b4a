namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// SMTP settings, bound from the "email" configuration section.
    /// </summary>
    public class EmailSenderOptions
    {
        public string Host { get; set; }
        public int Port { get; set; } = 25;
        public bool EnableSsl { get; set; }
        /// <summary>
        /// When empty, the server is used without credentials.
        /// </summary>
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Sender address of every message.
        /// </summary>
        public string From { get; set; }
    }
}
