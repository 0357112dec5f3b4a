/*
 * Records that an item is offered on an order channel by pairing a Guid item key with an int
 * channel key, plus a nullable tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ItemOrderChannelContract : ItemOrderChannelBaseContract
    {
    }

    public abstract class ItemOrderChannelBaseContract : BaseContract
    {
    	public virtual System.Guid ItemOrderChannelID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemID
    	{
    		get;
    		set;
    	}

    	public virtual int OrderChannelID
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
