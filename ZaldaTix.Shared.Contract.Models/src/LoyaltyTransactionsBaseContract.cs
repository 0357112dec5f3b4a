/*
 * Records one points movement against a loyalty enrollment, with a non-nullable DateTime, a double
 * Points value and notes.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LoyaltyTransactionsContract : LoyaltyTransactionsBaseContract
    {
    }

    public abstract class LoyaltyTransactionsBaseContract : BaseContract
    {
    	public virtual System.Guid LoyaltyTransactionsID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid LoyaltyEnrollmentID
    	{
    		get;
    		set;
    	}

    	public virtual System.DateTime TransactionDateTime
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// This type places no restriction on sign, so Points can be positive or negative.
    	/// </summary>
    	public virtual double Points
    	{
    		get;
    		set;
    	}

    	public virtual string Notes
    	{
    		get;
    		set;
    	}
    }
}
