/*
 * Describes one option inside a modifier group, with an optional sub-group, quantity and item,
 * plus default and sort settings.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ModifierOptionBaseContract : BaseContract
    {
    	public virtual System.Guid ModifierOptionID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ModifierGroupID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// SubModifierGroupID, Quantity and ItemID are nullable, so null means none is set.
    	/// SortNumber is zero when unset.
    	/// </summary>
    	public virtual System.Nullable<System.Guid> SubModifierGroupID
    	{
    		get;
    		set;
    	}

    	public virtual string DisplayName
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<float> Quantity
    	{
    		get;
    		set;
    	}

    	public virtual Nullable<Guid> ItemID
    	{
    		get;
    		set;
    	}

    	public virtual bool IsDefaultOption
    	{
    		get;
    		set;
    	}

    	public virtual int SortNumber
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
