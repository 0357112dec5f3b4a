/*
 * Carries per-location pricing, tax, vendor, stock and availability settings for an item as
 * virtual auto-properties.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class LocationItemBaseContract : BaseContract
    {
    	public virtual System.Guid LocationItemID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// Cost and Price are decimals, while StockUnits and SafetyStockLevel below are floats.
    	/// Stock quantities can therefore hold fractions at single precision.
    	/// </summary>
    	public virtual decimal Cost
    	{
    		get;
    		set;
    	}

    	public virtual decimal Price
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> TaxID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// A nullable bool gives three states: true, false, and null for not set on this record.
    	/// </summary>
    	public virtual Nullable<bool> IsTaxInclusive
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> PreferedVendorID
    	{
    		get;
    		set;
    	}

    	public virtual float StockUnits
    	{
    		get;
    		set;
    	}

    	public virtual float SafetyStockLevel
    	{
    		get;
    		set;
    	}

    	public virtual int ShelfLifeAlertDays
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
