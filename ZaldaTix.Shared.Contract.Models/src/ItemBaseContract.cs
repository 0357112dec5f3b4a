/*
 * Holds an item's data as a bag of settable properties: its identity, category and account links,
 * unit, flags, naming text and tenant key. It has no logic of its own. Every member is a virtual
 * auto-property, so subclasses can override any of them. When unset, value-typed members default
 * to Guid.Empty, zero or false, and the nullable Guid links and the strings default to null.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ItemBaseContract : BaseContract
    {
    	public virtual System.Guid ItemID
    	{
    		get;
    		set;
    	}

    	public virtual int UOMID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// IsItemVariant, CombinationIndices and BaseItemID are independent properties, and nothing
    	/// here keeps them in step. A variant flag can be true while BaseItemID is still null.
    	/// </summary>
    	public virtual bool IsItemVariant
    	{
    		get;
    		set;
    	}

    	public virtual string CombinationIndices
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> BaseItemID
    	{
    		get;
    		set;
    	}

    	public virtual string ImageUrl
    	{
    		get;
    		set;
    	}

    	public virtual bool IsActive
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> CategoryID
    	{
    		get;
    		set;
    	}

    	public virtual string SKU
    	{
    		get;
    		set;
    	}

    	public virtual bool IsSellable
    	{
    		get;
    		set;
    	}

    	public virtual bool IsTrackedInventoryItem
    	{
    		get;
    		set;
    	}

    	public virtual bool IsPerishable
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}

    	public virtual string DisplayName
    	{
    		get;
    		set;
    	}

    	public virtual string Description
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> RevenueAccountID
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> COGSAccountID
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> InventoryAccountID
    	{
    		get;
    		set;
    	}

    	public virtual bool IsUseAsIngredient
    	{
    		get;
    		set;
    	}

    	public virtual bool IsUseAsModifier
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The tenant key is nullable, so an unset value reads as null rather than Guid.Empty.
    	/// </summary>
    	public virtual Nullable<Guid> TenantIdentifierID
    	{
    		get;
    		set;
    	}
    }
}
