/*
 * Describes one unit entry of an item, which can point at an element item and a combo choice type
 * from the shared data enums.
 */
using ZaldaTix.Shared.Data.Models.Enums;
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class ItemUnitBaseContract : BaseContract
    {
    	public virtual System.Guid ItemUnitID
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid ItemID
    	{
    		get;
    		set;
    	}

    	public virtual string DisplayName
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// ComboChoiceType and ElementItemID are both nullable, so null means none is set.
    	/// Quantity, further down, is a float, so fractional amounts are kept at single precision.
    	/// </summary>
    	public virtual Nullable<ComboChoiceType> ComboChoiceType
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> ElementItemID
    	{
    		get;
    		set;
    	}

    	public virtual float Quantity
    	{
    		get;
    		set;
    	}

    	public virtual string Note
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
