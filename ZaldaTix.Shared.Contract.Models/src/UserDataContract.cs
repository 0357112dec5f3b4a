/*
 * Signed-in user's identity and names, with their stored preferences attached as a child contract.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// The signed-in user with its preferences.
    /// </summary>
    public class UserDataContract
    {
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string GivenName { get; set; }
        public UserPreferenceContract UserPreference { get; set; }
    }
}
