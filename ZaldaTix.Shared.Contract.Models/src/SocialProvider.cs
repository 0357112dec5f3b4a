/*
 * Social providers; with no explicit values, Facebook is 0 and Google is 1.
 */
namespace ZaldaTix.Shared.Contract.Models
{
    public enum SocialProvider
    {
        Facebook,
        Google,
    }
}
