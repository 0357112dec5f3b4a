/*
 * Holds the opening, closing and last delivery order times for one days-of-week entry, referenced
 * by its Guid key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class LocationTimeScheduleHourBaseContract : BaseContract
    {
    	public virtual System.Guid LocationTimeScheduleHourID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid LocationTimeScheduleDaysOfWeekID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// All three times are strings, so parsing and comparing them is left to consumers.
    	/// </summary>
    	public virtual string OpenTime
    	{
    		get;
    		set;
    	}

    	public virtual string CloseTime
    	{
    		get;
    		set;
    	}

    	public virtual string LastDeliveryOrderTime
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
