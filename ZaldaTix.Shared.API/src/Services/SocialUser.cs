/*
 * Plain data holder with no behaviour; every property is a settable string that stays null until
 * something assigns it.
 */
namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Social User information from Facebook or Google
    /// </summary>
    public class SocialUser
    {
        public string SocialUserId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Name { get; set; }
    }
}
