namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// User preference with its theme.
    /// </summary>
    public class UserPreferenceContract : UserPreferenceBaseContract
    {
        public string Theme { get; set; }
    }
}
