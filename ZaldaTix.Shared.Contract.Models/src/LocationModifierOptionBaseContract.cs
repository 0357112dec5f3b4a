/*
 * Stores per-location pricing and availability for a modifier option. PriceAdd is a decimal that
 * is zero when unset, and the availability flag is false when unset.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LocationModifierOptionContract : LocationModifierOptionBaseContract
    {
    }

    public abstract class LocationModifierOptionBaseContract : BaseContract
    {
    	public virtual System.Guid LocationModifierOptionID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ModifierOptionID
    	{
    		get;
    		set;
    	}

    	public virtual decimal PriceAdd
    	{
    		get;
    		set;
    	}

    	public virtual bool IsAvailableForSelection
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
