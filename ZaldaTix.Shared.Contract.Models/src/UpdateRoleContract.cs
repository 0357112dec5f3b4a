/*
 * Carries a role update, mapped to and from ApplicationRole through attributes, and a separate
 * request to change a user's PIN.
 */
using System;
using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapTo(typeof(ApplicationRole))]
    [MapFrom(typeof(ApplicationRole))]
    public class UpdateRoleContract : BaseContract
    {
        public string Name { get; set; }

        public Guid Id { get; set; }

        public bool IsActive { get; set; }

        public List<int> AllowActionIds { get; set; }
    }

    /// <summary>
    /// Plain class, not derived from BaseContract and without mapping attributes.
    /// </summary>
    public class UpdateUserPINContract
    {
        public Guid UserId { get; set; }
        public string NewPIN { get; set; }
    }
}
