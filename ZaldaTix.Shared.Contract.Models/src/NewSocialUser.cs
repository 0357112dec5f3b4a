/*
 * Registration data for a user signing up through a social provider; data-annotation attributes
 * require the email, provider and social key, and check the email's format.
 */
using System.ComponentModel.DataAnnotations;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class NewSocialUser
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        [Required]
        public SocialProvider Provider { get; set; }

        [Required]
        public string SocialKey { get; set; }
    }
}
