/*
 * Tax with its type, calculation method, liability account name and creation time; TaxComponents
 * nests further taxes, so a tax can be built from parts.
 */
using System;
using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class TaxContract : TaxBaseContract
    {
        public TaxType TaxType { get; set; }
        public TaxCalculationType TaxCalculationType { get; set; }
        public string LiabilityAccountName { get; set; }
        public ICollection<TaxContract> TaxComponents { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
    }
}
