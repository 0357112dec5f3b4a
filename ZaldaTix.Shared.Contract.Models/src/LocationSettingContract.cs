/*
 * Groups a company profile, its locations with fulfillment data, and a flag marking a company
 * user.
 */
using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    public class LocationSettingContract
    {
        public CompanyContract CompanyProfile { get; set; }
        public IList<LocationWithFulfillment> Locations { get; set; }
        public bool IsCompanyUser { get; set; }
    }
}
