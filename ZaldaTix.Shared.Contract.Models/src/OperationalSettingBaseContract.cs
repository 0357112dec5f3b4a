/*
 * Stores operational settings with a tenant key: a login timeout, PIN length, language, optional
 * currency and a series of on/off feature flags.
 */
using System;

namespace ZaldaTix.Shared.Contract.Models
{
    public abstract class OperationalSettingBaseContract : BaseContract
    {
    	public virtual System.Guid OperationalSettingId
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The timeout and PIN length are ints that default to zero, and nothing here enforces a
    	/// minimum.
    	/// </summary>
    	public virtual int LoginTimeOutInMinutes
    	{
    		get;
    		set;
    	}

    	public virtual int PinLength
    	{
    		get;
    		set;
    	}

    	public virtual string Language
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// The currency key is nullable here, while orders carry a non-nullable CurrencyID.
    	/// </summary>
    	public virtual Nullable<int> CurrencyID
    	{
    		get;
    		set;
    	}

    	/// <summary>
    	/// Each flag from TimeClock to TableSalesServiceCharge is an independent bool that defaults
    	/// to false. A new instance therefore has every feature off until it is set.
    	/// </summary>
    	public virtual bool TimeClock
    	{
    		get;
    		set;
    	}

    	public virtual bool TableLayout
    	{
    		get;
    		set;
    	}

    	public virtual bool TableSales
    	{
    		get;
    		set;
    	}

    	public virtual bool QuickSales
    	{
    		get;
    		set;
    	}

    	public virtual bool OnlineSales
    	{
    		get;
    		set;
    	}

    	public virtual bool OrderQues
    	{
    		get;
    		set;
    	}

    	public virtual bool KitchenMonitor
    	{
    		get;
    		set;
    	}

    	public virtual bool CRM
    	{
    		get;
    		set;
    	}

    	public virtual bool Reports
    	{
    		get;
    		set;
    	}

    	public virtual bool GeneralServiceCharge
    	{
    		get;
    		set;
    	}

    	public virtual bool QuickSalesServiceCharge
    	{
    		get;
    		set;
    	}

    	public virtual bool TableSalesServiceCharge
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
