/*
 * Carries an order's header: numbers, timing, customer, channel and fulfillment keys, a monetary
 * breakdown, notes, void and comp details, and the raw item payload.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OrderBaseContract : BaseContract
    {
    	public virtual System.Guid OrderID
    	{
    		get;
    		set;
    	}

    	public virtual string OrderNo
    	{
    		get;
    		set;
    	}

    	public virtual string RefOrderNo
    	{
    		get;
    		set;
    	}

    	public virtual System.DateTimeOffset OrderDateTime
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> CustomerID
    	{
    		get;
    		set;
    	}

    	public virtual int OrderChannelID
    	{
    		get;
    		set;
    	}

    	public virtual int OrderFulfillmentTypeID
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> ExternalDeliveryProviderID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The pickup time is non-nullable, so every order holds a value here, which is the
    	/// DateTimeOffset default when unset.
    	/// </summary>
    	public virtual System.DateTimeOffset PickUpDateTime
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// All amounts are decimals stored as given. This type does not compute TotalDueAmount from
    	/// the subtotal, discount, charges, tax and tip, so any consistency between them comes from
    	/// whoever sets them.
    	/// </summary>
    	public virtual decimal Subtotal
    	{
    		get;
    		set;
    	}

    	public virtual decimal DiscountAmount
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The service charge and service tax rates sit beside the stored amounts.
    	/// IsServiceTaxInclusive and IsCombinedServiceTax are flags whose effect on those amounts
    	/// is not applied here.
    	/// </summary>
    	public virtual decimal ServiceChargeRate
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Guid> ServiceTaxID
    	{
    		get;
    		set;
    	}

    	public virtual decimal ServiceTaxRate
    	{
    		get;
    		set;
    	}

    	public virtual bool IsServiceTaxInclusive
    	{
    		get;
    		set;
    	}

    	public virtual bool IsCombinedServiceTax
    	{
    		get;
    		set;
    	}

    	public virtual decimal ServiceChargeAmount
    	{
    		get;
    		set;
    	}

    	public virtual decimal ServiceTaxAmount
    	{
    		get;
    		set;
    	}

    	public virtual decimal DeliveryChargeAmount
    	{
    		get;
    		set;
    	}

    	public virtual decimal TaxAmount
    	{
    		get;
    		set;
    	}

    	public virtual decimal TipAmount
    	{
    		get;
    		set;
    	}

    	public virtual decimal TotalDueAmount
    	{
    		get;
    		set;
    	}

    	public virtual int CurrencyID
    	{
    		get;
    		set;
    	}

    	public virtual string Note
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid UserID
    	{
    		get;
    		set;
    	}

    	public virtual string VoidReason
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The item data is held as a single string in whatever form the producer chose, and this
    	/// type does not parse it.
    	/// </summary>
    	public virtual string RawOrderItems
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// IsComp and CompReason are independent, and nothing requires a reason when the flag is
    	/// set.
    	/// </summary>
    	public virtual bool IsComp
    	{
    		get;
    		set;
    	}

    	public virtual string CompReason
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
