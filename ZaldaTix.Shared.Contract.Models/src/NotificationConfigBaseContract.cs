/*
 * Carries only a Guid key and a nullable tenant key, and the concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class NotificationConfigContract : NotificationConfigBaseContract
    {
    }

    public abstract class NotificationConfigBaseContract : BaseContract
    {
    	public virtual System.Guid NotificationConfigID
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
