using System;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// One tax (or component of a combined tax) applied to an order line or a service charge.
    /// </summary>
    public interface TaxComponentEntity
    {
        Guid TaxID { get; set; }
        decimal TaxRate { get; set; }
        decimal TaxAmount { get; set; }
    }
}
