/*
 * Marks whether an item variant group option is available for selection, with one row per option
 * key. The availability flag defaults to false when unset.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LocationItemVariantGroupOptionContract : LocationItemVariantGroupOptionBaseContract
    {
    }

    public abstract class LocationItemVariantGroupOptionBaseContract : BaseContract
    {
    	public virtual System.Guid LocationItemVariantGroupOptionID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemVariantGroupOptionID
    	{
    		get;
    		set;
    	}

    	public virtual bool IsAvailableForSelection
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
