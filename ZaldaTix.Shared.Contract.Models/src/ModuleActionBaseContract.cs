/*
 * Describes a module action with an int key, an optional module link, a creation date, an enabled
 * flag, and display and navigation strings. It has no tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ModuleActionBaseContract : BaseContract
    {
    	public virtual int ModuleActionID
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.DateTime> CreateDate
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The module key is nullable, so an action can exist without a module reference.
    	/// IsOnlyCompany further down is a plain flag that defaults to false.
    	/// </summary>
    	public virtual System.Nullable<int> ModuleID
    	{
    		get;
    		set;
    	}

    	public virtual bool Enabled
    	{
    		get;
    		set;
    	}

    	public virtual string Icon
    	{
    		get;
    		set;
    	}

    	public virtual string State
    	{
    		get;
    		set;
    	}

    	public virtual string Code
    	{
    		get;
    		set;
    	}

    	public virtual string ShortDesc
    	{
    		get;
    		set;
    	}

    	public virtual string Description
    	{
    		get;
    		set;
    	}

    	public virtual string Url
    	{
    		get;
    		set;
    	}

    	public virtual bool IsOnlyCompany
    	{
    		get;
    		set;
    	}
    }
}
