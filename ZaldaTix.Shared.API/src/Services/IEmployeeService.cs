/*
 * Declares the asynchronous contract for employee records: a DataRequest over Employee selects
 * both the listed employees and their count, while the update, create and delete calls each return
 * an int.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Employee CRUD, laid out like ICustomerService.
    /// </summary>
    public interface IEmployeeService
    {
        Task<EmployeeContract> GetEmployeeAsync(Guid ID);
        Task<IList<EmployeeContract>> GetEmployeesAsync(DataRequest<Employee> request);
        Task<int> GetEmployeesCountAsync(DataRequest<Employee> request);
        Task<int> UpdateEmployeeAsync(EmployeeContract contract);
        Task<int> CreateEmployeeAsync(EmployeeContract contract);
        Task<int> DeleteEmployeeAsync(EmployeeContract model);
        /// <summary>
        /// Delete by Guid alone, when no full contract is at hand.
        /// </summary>
        Task<int> DeleteEmployeeAsync(Guid employeeId);
    }
}
