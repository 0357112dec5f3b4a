/*
 * Defines a fulfillment type by an int key and a name; other contracts reference that key through
 * OrderFulfillmentTypeID.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class OrderFulfillmentTypeContract : OrderFulfillmentTypeBaseContract
    {
    }

    public abstract class OrderFulfillmentTypeBaseContract : BaseContract
    {
    	public virtual int OrderFulfillmentTypeID
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}
    }
}
