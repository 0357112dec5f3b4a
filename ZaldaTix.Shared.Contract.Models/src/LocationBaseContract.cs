/*
 * Holds a location's identity, owning company, contact details, address link, online-ordering and
 * curbside settings, delivery terms and tenant key. Each is a virtual auto-property with no
 * behaviour.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class LocationBaseContract : BaseContract
    {
    	public virtual System.Guid LocationID
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}

    	public virtual System.Guid CompanyID
    	{
    		get;
    		set;
    	}

    	public virtual string Email
    	{
    		get;
    		set;
    	}

    	public virtual string Phone
    	{
    		get;
    		set;
    	}

    	public virtual string Mobile
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> AddressID
    	{
    		get;
    		set;
    	}

    	public virtual bool Active
    	{
    		get;
    		set;
    	}

    	public virtual string ImageUrl
    	{
    		get;
    		set;
    	}

    	public virtual string OnlineOrderUrl
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The online-ordering and curbside flags are separate booleans that all default to false.
    	/// Nothing here ties IsMakeCurbsidePickupMandatory to IsEnableCurbsidePickup, so any
    	/// required consistency is left to callers.
    	/// </summary>
    	public virtual bool IsTemporarilyDisableOnlineOrder
    	{
    		get;
    		set;
    	}

    	public virtual bool IsEnableCurbsidePickup
    	{
    		get;
    		set;
    	}

    	public virtual bool IsMakeCurbsidePickupMandatory
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The radius value carries no unit itself; its unit is referenced through this nullable
    	/// key. Radius, fee and minimum order are doubles, unlike the decimal money fields on other
    	/// contracts here, so these amounts are binary floating point.
    	/// </summary>
    	public virtual System.Nullable<int> DeliveryRadiusUOMID
    	{
    		get;
    		set;
    	}

    	public virtual double DeliveryRadius
    	{
    		get;
    		set;
    	}

    	public virtual double DeliveryFee
    	{
    		get;
    		set;
    	}

    	public virtual double MinDeliveryOrder
    	{
    		get;
    		set;
    	}

    	public virtual string Code
    	{
    		get;
    		set;
    	}

    	public virtual bool IsUseCompanyContactInfo
    	{
    		get;
    		set;
    	}

    	public virtual string Website
    	{
    		get;
    		set;
    	}

    	public virtual System.Nullable<System.Guid> TenantIdentifierID
    	{
    		get;
    		set;
    	}
    }
}
