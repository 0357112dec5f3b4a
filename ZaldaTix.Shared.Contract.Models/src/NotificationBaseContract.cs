/*
 * Holds a notification's body text and three DateTimeOffset values: a timestamp plus a start and
 * stop window.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class NotificationContract : NotificationBaseContract
    {
    }

    public abstract class NotificationBaseContract : BaseContract
    {
    	public virtual System.Guid NotificationID
    	{
    		get;
    		set;
    	}

    	public virtual string NotificationBody
    	{
    		get;
    		set;
    	}

    	public virtual System.DateTimeOffset NotificationTimeStamp
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// Start and stop are non-nullable, and nothing here checks that start comes before stop.
    	/// </summary>
    	public virtual System.DateTimeOffset NotificationStart
    	{
    		get;
    		set;
    	}

    	public virtual System.DateTimeOffset NotificationStop
    	{
    		get;
    		set;
    	}
    }
}
