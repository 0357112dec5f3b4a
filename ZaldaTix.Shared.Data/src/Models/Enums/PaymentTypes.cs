namespace ZaldaTix.Shared.Data.Models.Enums
{
    /// <summary>
    /// Values are the seeded PaymentTypeID values.
    /// </summary>
    public enum PaymentTypes
    {
        Cash = 1
    }
}
