/*
 * Belongs to a time period through LocationTimePeriodID and records the open state for a set of
 * days.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class LocationTimeScheduleDaysOfWeekBaseContract : BaseContract
    {
    	public virtual System.Guid LocationTimeScheduleDaysOfWeekID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid LocationTimePeriodID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The days are a free string whose format this type does not fix. IsOpenAllDay is
    	/// independent of IsOpen.
    	/// </summary>
    	public virtual string DaysOfWeek
    	{
    		get;
    		set;
    	}

    	public virtual bool IsOpen
    	{
    		get;
    		set;
    	}

    	public virtual bool IsOpenAllDay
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
