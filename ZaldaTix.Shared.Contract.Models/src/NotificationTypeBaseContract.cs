/*
 * Pairs a Guid key with a description string, with no tenant key and no behaviour added in the
 * concrete subclass.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class NotificationTypeContract : NotificationTypeBaseContract
    {
    }

    public abstract class NotificationTypeBaseContract : BaseContract
    {
    	public virtual System.Guid NotificationTypeID
    	{
    		get;
    		set;
    	}

    	public virtual string Description
    	{
    		get;
    		set;
    	}
    }
}
