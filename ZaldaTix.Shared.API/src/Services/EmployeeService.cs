using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Employee service implementation, laid out like CustomerService.
    /// </summary>
    public class EmployeeService : DataRepositoryBase<Employee>, IEmployeeService
    {
        private readonly DefaultDbContext _dbContext;
        private readonly ILogService _logService;

        /// <summary>
        /// The base repository is bound to the Employees set, keyed and assigned by EmployeeID.
        /// </summary>
        public EmployeeService(DefaultDbContext dbContext, ILogService logService)
            : base(dbContext, e => e.Employees, e => e.EmployeeID, (e, id) => e.EmployeeID = id)
        {
            _dbContext = dbContext;
            _logService = logService;
        }

        /// <summary>
        /// Method to get a single Employee record.
        /// </summary>
        public async Task<EmployeeContract> GetEmployeeAsync(Guid ID)
        {
            return await GetEntityAsync<EmployeeContract>(ID);
        }

        /// <summary>
        /// Method to get a set of Employee records.
        /// </summary>
        public async Task<IList<EmployeeContract>> GetEmployeesAsync(DataRequest<Employee> request)
        {
            return await GetEntitiesAsync<EmployeeContract>(request);
        }

        /// <summary>
        /// Method to get the count of Employee records.
        /// </summary>
        public async Task<int> GetEmployeesCountAsync(DataRequest<Employee> request)
        {
            return await GetEntitiesCountAsync(request);
        }

        /// <summary>
        /// Method to update an Employee record.
        /// </summary>
        public async Task<int> UpdateEmployeeAsync(EmployeeContract contract)
        {
            var model = (contract.EmployeeID == Guid.Empty) ? null
                : await GetEntityAsync(contract.EmployeeID);

            if (model != null)
            {
                contract.MapToModel(model);
                return await UpdateEntityAsync(model);
            }

            // Zero means nothing was updated: the ID was empty or no matching record exists.
            return 0;
        }

        /// <summary>
        /// Method to create an Employee record.
        /// </summary>
        public async Task<int> CreateEmployeeAsync(EmployeeContract contract)
        {
            var model = new Employee();
            contract.MapToModel(model);

            return await CreateEntityAsync(model);
        }

        /// <summary>
        /// Method to delete a specific Employee record.
        /// </summary>
        public async Task<int> DeleteEmployeeAsync(EmployeeContract model)
        {
            var employee = new Employee { EmployeeID = model.EmployeeID };

            return await DeleteEntitiesAsync(new[] { employee });
        }

        /// <summary>
        /// Method to delete a specific Employee record by its id.
        /// </summary>
        public async Task<int> DeleteEmployeeAsync(Guid employeeId)
        {
            return await DeleteEntitiesAsync(new[] { employeeId });
        }
    }
}
