/*
 * Has the same shape as the combo choice item record but is keyed to a combo choice item variant
 * option. It holds a per-location decimal PriceAdd and a nullable tenant key.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LocationComboChoiceItemVariantOptionContract : LocationComboChoiceItemVariantOptionBaseContract
    {
    }

    public abstract class LocationComboChoiceItemVariantOptionBaseContract : BaseContract
    {
    	public virtual System.Guid LocationComboChoiceItemVariantOptionID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ComboChoiceItemVariantOptionID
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
