/*
 * Two ordering directions; Asc is 0, the default value, and Desc is 1.
 */
namespace ZaldaTix.Shared.Contract
{
    public enum OrderDirection
    {
        Asc,
        Desc
    }
}
