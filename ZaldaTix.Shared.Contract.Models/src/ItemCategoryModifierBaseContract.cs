/*
 * Links an item category to a modifier group and carries the selection rules for that link. An
 * empty concrete subclass sits over an abstract base of virtual auto-properties.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ItemCategoryModifierContract : ItemCategoryModifierBaseContract
    {
    }

    public abstract class ItemCategoryModifierBaseContract : BaseContract
    {
    	public virtual System.Guid ItemCategoryModifierID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemCategoryID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ModifierGroupID
    	{
    		get;
    		set;
    	}

    	public virtual string DisplayName
    	{
    		get;
    		set;
    	}

    	public virtual bool IsRequired
    	{
    		get;
    		set;
    	}

    	public virtual bool HasAssociatedCost
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// Both counts are nullable ints, and null leaves that bound unset. Nothing here checks
    	/// that the minimum is at most the maximum, or that the counts agree with IsRequired.
    	/// </summary>
    	public virtual Nullable<int> MaxSelectedOptions
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<int> MinSelectedOptions
    	{
    		get;
    		set;
    	}

    	public virtual bool IsActive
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
