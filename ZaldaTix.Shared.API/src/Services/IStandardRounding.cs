/*
 * Declares one decimal rounding step that returns the rounded value.
 */
namespace ZaldaTix.Shared.API.Services
{
    public interface IStandardRounding
    {
        decimal Round(decimal value);
    }
}
