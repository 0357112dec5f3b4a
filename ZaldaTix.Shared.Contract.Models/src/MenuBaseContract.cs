/*
 * Holds a menu's name, default item colours as strings, a user-defined flag and a tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class MenuBaseContract : BaseContract
    {
    	public virtual System.Guid MenuID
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
    	/// The colours are plain strings, and no format is checked here.
    	/// </summary>
    	public virtual string DefaultMenuItemBGColor
    	{
    		get;
    		set;
    	}

    	public virtual string DefaultMenuItemTextColor
    	{
    		get;
    		set;
    	}

    	public virtual bool IsUserDefinedMenu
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
