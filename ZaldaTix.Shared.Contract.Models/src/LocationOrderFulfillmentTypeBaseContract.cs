/*
 * Turns an order fulfillment type on or off through IsActive. The type is referenced by an int
 * key, while the row itself has a Guid key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class LocationOrderFulfillmentTypeBaseContract : BaseContract
    {
    	public virtual System.Guid LocationOrderFulfillmentTypeID
    	{
    		get;
    		set;
    	}

    	public virtual int OrderFulfillmentTypeID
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
