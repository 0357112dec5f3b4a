/*
 * Links one variant option into an item's variant group through two non-nullable Guid keys plus a
 * nullable tenant key, with no logic of its own.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ItemVariantGroupOptionBaseContract : BaseContract
    {
    	public virtual System.Guid ItemVariantGroupOptionID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemVariantGroupID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid VariantOptionID
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<Guid> TenantIdentifierID
    	{
    		get;
    		set;
    	}
    }
}
