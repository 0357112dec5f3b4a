/*
 * Turns a referenced discount on or off through IsActive, with the discount named by a Guid key.
 * The concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LocationDiscountContract : LocationDiscountBaseContract
    {
    }

    public abstract class LocationDiscountBaseContract : BaseContract
    {
    	public virtual System.Guid LocationDiscountID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid DiscountID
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
