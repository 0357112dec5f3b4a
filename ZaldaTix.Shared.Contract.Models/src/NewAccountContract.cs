/*
 * Sign-up details for a new account: user name, email, password, first name and last name.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class NewAccountContract
    {
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
