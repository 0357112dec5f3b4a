/*
 * Base entity that ties a row to an optional tenant through the nullable TenantIdentifierID key
 * and its TenantIdentifier navigation.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Data
{
    public abstract class TenantEntityBase : EntityBase, ITenantEntity
    {
        public Guid? TenantIdentifierID { get; set; }

        [ForeignKey(nameof(TenantIdentifierID))]
        public TenantIdentifier TenantIdentifier { get; set; }
    }
}
