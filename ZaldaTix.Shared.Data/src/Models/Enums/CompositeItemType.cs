/*
 * NonComposite is 0 and is the default; Normal is 1 and Combo is 2.
 */
namespace ZaldaTix.Shared.Data.Models.Enums
{
    public enum CompositeItemType
    {
        NonComposite,
        Normal,
        Combo
    }
}
