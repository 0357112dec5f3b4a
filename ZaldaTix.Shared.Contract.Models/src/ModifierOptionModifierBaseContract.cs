/*
 * Links a modifier option to a modifier group. It carries the same display, requirement, cost,
 * selection-bound and active fields as the item and category modifier links, with an empty
 * concrete subclass.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ModifierOptionModifierContract : ModifierOptionModifierBaseContract
    {
    }

    public abstract class ModifierOptionModifierBaseContract : BaseContract
    {
    	public virtual System.Guid ModifierOptionModifierID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ModifierOptionID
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
    	/// A null bound is left unset, and no check ties the two bounds to each other or to
    	/// IsRequired.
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
