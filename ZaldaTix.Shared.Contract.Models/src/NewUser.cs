/*
 * Sign-up input; validation requires an email-format username and a password of at least eight
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace ZaldaTix.Shared.Contract.Models
{
    public class NewUser
    {
        [Required]
        [EmailAddress]
        public string username { get; set; }
        [Required]
        [MinLength(8)]
        public string password { get; set; }
    }
}
