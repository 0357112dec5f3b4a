/*
 * Names a modifier group under a Guid key with a nullable tenant key, and holds nothing else.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ModifierGroupBaseContract : BaseContract
    {
    	public virtual System.Guid ModifierGroupID
    	{
    		get;
    		set;
    	}

    	public virtual string Name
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
