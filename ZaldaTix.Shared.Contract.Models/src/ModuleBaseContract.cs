/*
 * Describes a module with int keys for itself, its version and its category, plus an install time,
 * an enabled flag and descriptive strings. The concrete subclass adds nothing.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ModuleContract : ModuleBaseContract
    {
    }

    public abstract class ModuleBaseContract : BaseContract
    {
    	public virtual int ModuleID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// CreateDate is a nullable DateTime, while InstallDateTime is a non-nullable
    	/// DateTimeOffset. Only the install time carries an offset, and it always holds a value.
    	/// </summary>
    	public virtual Nullable<System.DateTime> CreateDate
    	{
    		get;
    		set;
    	}

    	public virtual System.DateTimeOffset InstallDateTime
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The version is an int key, whereas LatestVersion further down is a free string.
    	/// </summary>
    	public virtual int VersionID
    	{
    		get;
    		set;
    	}

    	public virtual int ModuleCategoryID
    	{
    		get;
    		set;
    	}

    	public virtual bool Enabled
    	{
    		get;
    		set;
    	}

    	public virtual string Code
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}

    	public virtual string Author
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

    	public virtual string LatestVersion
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
    }
}
