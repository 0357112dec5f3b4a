/*
 * Defines an order channel with an int key, a name, a code and a flag marking it as online. No
 * using directive is needed because no System types appear.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class OrderChannelContract : OrderChannelBaseContract
    {
    }

    public abstract class OrderChannelBaseContract : BaseContract
    {
    	public virtual int OrderChannelID
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}

    	public virtual bool IsOnlineChannel
    	{
    		get;
    		set;
    	}

    	public virtual string Code
    	{
    		get;
    		set;
    	}
    }
}
