namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Result of a sign-in: the issued token and a message.
    /// </summary>
    public class AuthModel
    {
        public bool Success { get; set; }
        public string Token { get; set; }
        public string Message { get; set; }

        public static AuthModel AuthSuccess(string token, string msg)
        {
            return new AuthModel { Success = true, Token = token, Message = msg };
        }
    }
}
