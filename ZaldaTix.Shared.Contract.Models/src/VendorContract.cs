/*
 * Vendor contract holding a list of vendor-address links, each wrapping a full address contract.
 */
using System.Collections.Generic;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class VendorContract : VendorBaseContract
    {
        public List<VendorAddressContract> VendorAddresses { get; set; }
    }

    public class VendorAddressContract : VendorAddressBaseContract
    {
        public AddressContract Address { get; set; }
    }
}
