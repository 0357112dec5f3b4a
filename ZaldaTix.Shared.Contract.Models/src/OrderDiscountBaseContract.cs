/*
 * Records one discount applied to an order, with a sort position, a value and percentage flag, an
 * optional source discount and user, and the resulting amount.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderDiscountBaseContract : BaseContract
    {
    	public virtual System.Guid OrderDiscountID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid OrderID
    	{
    		get;
    		set;
    	}

    	public virtual int SortNumber
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// DiscountValue and DiscountAmount are separate fields. The amount is stored, not derived
    	/// here from the value and the percentage flag.
    	/// </summary>
    	public virtual bool IsPercentageDiscount
    	{
    		get;
    		set;
    	}

    	public virtual decimal DiscountValue
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> DiscountID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// Holds an optional Guid of another order discount, and null means none is linked.
    	/// </summary>
    	public virtual Nullable<System.Guid> NextOrderDiscountID
    	{
    		get;
    		set;
    	}

    	public virtual decimal DiscountAmount
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> UserID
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
