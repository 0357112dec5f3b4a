/*
 * Tracks a location's setup state with a code, the code's expiry time, an online flag and
 * completion fields.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class LocationSetupsBaseContract : BaseContract
    {
    	public virtual System.Guid LocationSetupID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid LocationID
    	{
    		get;
    		set;
    	}

    	public virtual string Code
    	{
    		get;
    		set;
    	}

    	public virtual bool IsOnline
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The expiry is a non-nullable DateTimeOffset, so when unset it holds the default value.
    	/// SetupCompleteAt is nullable, and SetupComplete is a separate flag that is not derived
    	/// from it.
    	/// </summary>
    	public virtual System.DateTimeOffset CodeExpireAt
    	{
    		get;
    		set;
    	}

    	public virtual bool SetupComplete
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.DateTimeOffset> SetupCompleteAt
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
