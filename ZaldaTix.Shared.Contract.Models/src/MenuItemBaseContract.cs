/*
 * Places an item on a menu by pairing MenuID and ItemID Guid keys, with its own row key and a
 * nullable tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class MenuItemContract : MenuItemBaseContract
    {
    }

    public abstract class MenuItemBaseContract : BaseContract
    {
    	public virtual System.Guid MenuItemID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid MenuID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemID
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
