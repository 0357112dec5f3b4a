/*
 * Stores a per-location price adjustment for a combo choice item as a decimal PriceAdd, which is
 * zero when unset. An empty concrete subclass sits over the abstract base.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LocationComboChoiceItemContract : LocationComboChoiceItemBaseContract
    {
    }

    public abstract class LocationComboChoiceItemBaseContract : BaseContract
    {
    	public virtual System.Guid LocationComboChoiceItemID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ComboChoiceItemID
    	{
    		get;
    		set;
    	}

    	public virtual decimal PriceAdd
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
