/*
 * Sets the active flag of the record with the given ID.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class UpdateIsActiveContract
    {
        public Guid Id { get; set; }
        public bool IsActive { get; set; }
    }
}
