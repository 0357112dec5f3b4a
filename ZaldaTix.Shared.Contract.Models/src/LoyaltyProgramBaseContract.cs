/*
 * Defines a loyalty program for a company: how points are credited, an optional effective range
 * value, an expiry, notes and an active flag. It has no tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LoyaltyProgramContract : LoyaltyProgramBaseContract
    {
    }

    public abstract class LoyaltyProgramBaseContract : BaseContract
    {
    	public virtual System.Guid LoyaltyProgramID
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
    	/// The credit method is a free string and its value is a double. EffectiveDateRange is a
    	/// nullable byte, so any set value lies from 0 to 255.
    	/// </summary>
    	public virtual string PointsCreditMethod
    	{
    		get;
    		set;
    	}

    	public virtual double PointsCreditValue
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.Byte> EffectiveDateRange
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.DateTime> ExpirationDate
    	{
    		get;
    		set;
    	}

    	public virtual string Notes
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid CompanyID
    	{
    		get;
    		set;
    	}

    	public virtual bool Active
    	{
    		get;
    		set;
    	}
    }
}
