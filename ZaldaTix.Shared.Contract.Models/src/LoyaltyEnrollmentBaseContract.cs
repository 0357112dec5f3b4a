/*
 * Enrolls a customer in a loyalty program with a points balance, optional enrollment and
 * expiration dates, and an active flag. Unlike most contracts here, it has no tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LoyaltyEnrollmentContract : LoyaltyEnrollmentBaseContract
    {
    }

    public abstract class LoyaltyEnrollmentBaseContract : BaseContract
    {
    	public virtual System.Guid LoyaltyEnrollmentID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid LoyaltyProgramID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid CustomerID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The balance is a double, so fractional points are possible.
    	/// </summary>
    	public virtual double PointsBalance
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.DateTime> EnrollmentDate
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<System.DateTime> ExpirationDate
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
