/*
 * Attaches a variant group to an item, with an int ordering key and a nullable tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ItemVariantGroupBaseContract : BaseContract
    {
    	public virtual System.Guid ItemVariantGroupID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid VariantGroupID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// Unset entries default to zero and so share the same position.
    	/// </summary>
    	public virtual int SortNumber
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
