/*
 * Declares the contract for creating the database and seeding core, demo, company and location
 * data. Callers going through this interface get its defaults: no clearing first, and seedTenant
 * and sameAddressWithCompany both true.
 */
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public interface IDefaultDbContextInitializer
    {
        bool EnsureCreated();
        Task SeedCore(bool clearDataPrior = false, bool seedTenant = true);
        Task SeedDemo();
        Task SeedInitialCompany(Guid companyID, bool clearDataPrior = false);
        Task SeedInitialLocation(Guid companyID, Guid locationID, bool clearDataPrior = false, bool sameAddressWithCompany = true);
    }
}
