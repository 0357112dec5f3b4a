/*
 * Names a time period with start and end values and flags for user-defined, closure and active
 * states.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class LocationTimePeriodBaseContract : BaseContract
    {
    	public virtual System.Guid LocationTimePeriodID
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// Start and End are plain strings, so this type enforces no time format and no ordering
    	/// between them.
    	/// </summary>
    	public virtual string Start
    	{
    		get;
    		set;
    	}

    	public virtual string End
    	{
    		get;
    		set;
    	}

    	public virtual bool IsUserDefinedPeriod
    	{
    		get;
    		set;
    	}

    	public virtual bool IsClosurePeriod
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
