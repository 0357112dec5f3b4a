namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Concrete location setup code shape with no members of its own.
    /// </summary>
    public class LocationSetupsContract : LocationSetupsBaseContract
    {
    }
}
