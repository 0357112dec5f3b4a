/*
 * Links a single item to a modifier group with display text, selection bounds, cost and required
 * flags, and an active flag. The concrete subclass adds a navigation property that holds the group
 * itself.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete contract; it carries the linked group where that is loaded.
    /// </summary>
    public class ItemModifierContract : ItemModifierBaseContract
    {
        /// <summary>
        /// This property is not virtual and is not tied to ModifierGroupID, so the two can
        /// disagree. It stays null unless something assigns it.
        /// </summary>
        public ModifierGroupContract ModifierGroup { get; set; }
    }

    public abstract class ItemModifierBaseContract : BaseContract
    {
    	public virtual System.Guid ItemModifierID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemID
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
