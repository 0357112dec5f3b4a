/*
 * Holds per-location tax settings for an item category: an optional tax key and a nullable
 * tax-inclusive flag. A null flag leaves the setting unset rather than false.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LocationItemCategoryContract : LocationItemCategoryBaseContract
    {
    }

    public abstract class LocationItemCategoryBaseContract : BaseContract
    {
    	public virtual System.Guid LocationItemCategoryID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemCategoryID
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> TaxID
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<bool> IsTaxInclusive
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
