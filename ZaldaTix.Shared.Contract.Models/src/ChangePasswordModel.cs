namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// The signed-in user's current and new password.
    /// </summary>
    public class ChangePasswordModel
    {
        public string currentPassword { get; set; }
        public string newPassword { get; set; }
    }
}
