using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// A user as read and written by the user screens; Password is only set to change it.
    /// </summary>
    public class UpdateUserContract
    {
        public Guid Id { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public bool Active { get; set; }
        public bool HasPin { get; set; }
    }
}
