/*
 * Holds an item category's identity, name, optional parent, account links, image and tenant key as
 * virtual auto-properties with no behaviour.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ItemCategoryBaseContract : BaseContract
    {
    	public virtual System.Guid ItemCategoryID
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}

    	public virtual string Description
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// A null value means no parent is recorded, and nothing here checks that a referenced
    	/// category exists.
    	/// </summary>
    	public virtual System.Nullable<System.Guid> ParentCategoryID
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

    	public virtual string ImageUrl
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
