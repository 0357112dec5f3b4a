/*
 * Describes a reward within a loyalty program that is reached at a target points balance, with a
 * string Type, notes and an active flag. It has no tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LoyaltyRewardContract : LoyaltyRewardBaseContract
    {
    }

    public abstract class LoyaltyRewardBaseContract : BaseContract
    {
    	public virtual System.Guid LoyaltyRewardID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid LoyaltyProgramID
    	{
    		get;
    		set;
    	}

    	public virtual double TargetPointsBalance
    	{
    		get;
    		set;
    	}

    	public virtual string Type
    	{
    		get;
    		set;
    	}

    	public virtual string Notes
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
