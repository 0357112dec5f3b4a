/*
 * Groups modules under an int-keyed category with a name and description. The concrete class sits
 * above its abstract base in the same file.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public class ModuleCategoryContract : ModuleCategoryBaseContract
    {
    }

    public abstract class ModuleCategoryBaseContract : BaseContract
    {
    	public virtual int ModuleCategoryID
    	{
    		get;
    		set;
    	}

    	public virtual string Name
    	{
    		get;
    		set;
    	}

    	public virtual string Description
    	{
    		get;
    		set;
    	}
    }
}
