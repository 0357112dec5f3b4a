/*
 * Company registration input: company, location, master account, subdomain, and a flag for whether
 * the location address equals the company's.
 */
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class RegisterCompanyContract
    {
        public CompanyContract Company { get; set; }
        public LocationContract Location { get; set; }
        public NewAccountContract MasterAccount { get; set; }
        public bool LocationAddressSameCopany { get; set; }
        public string SubDomain { get; set; }
    }
}
