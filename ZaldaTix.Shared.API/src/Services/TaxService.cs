/*
 * Manages tax records kept in one Taxes table, where a combined tax is a parent row and its
 * components are child rows that point back through CombinedTaxID and carry IsTaxComponent.
 * Creation and update derive the parent's Rate and TaxType from the supplied component list. Reads
 * map entities to TaxContract. Deletes call SoftDelete on the parent and its children. Each write
 * stages all its changes on the shared context and commits them with one SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.API.Services
{
    public class TaxService : ITaxService
    {
        private readonly DefaultDbContext db;

        public TaxService(DefaultDbContext dbContext)
        {
            db = dbContext;
        }

        /// <summary>
        /// Retrieve all taxes
        /// </summary>
        /// <returns>Taxes</returns>
        public async Task<List<TaxContract>> GetTaxes()
        {
            // Sort the db result by Name but solely for the parent tax
            var taxes = await db.Taxes.Include(t => t.TaxComponents)
                .Where(t => t.IsTaxComponent == false).OrderBy(t => t.Name)
                .AsNoTracking()
                .ToListAsync();

            // Sort components by creation date
            taxes.ForEach(t =>
            {
                // Components are reordered in memory because the Include gives them no order; the
                // query is untracked, so replacing the collection changes only the returned data.
                if (t.TaxComponents != null && t.TaxComponents.Count > 0)
                {
                    t.TaxComponents = t.TaxComponents.OrderBy(c => c.CreatedOn).ToList();
                }
            });

            return taxes.Select(t => t.MapToContract<TaxContract>()).ToList();
        }

        /// <summary>
        /// Retrieve a single tax by id
        /// </summary>
        /// <param name="id">Tax id</param>
        public Task<TaxContract> GetTax(Guid id)
        {
            // Unlike GetTaxes there is no IsTaxComponent filter, so a component's id also resolves
            // here; a missing id yields null, and components are not re-sorted.
            return db.Taxes.Include(t => t.TaxComponents).Where(t => t.TaxID == id)
                .AsNoTracking()
                .SelectTo<Tax, TaxContract>()
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Create a new tax
        /// </summary>
        /// <param name="contract">New tax model</param>
        public async Task CreateTax(TaxContract contract)
        {
            // No IsTaxComponent filter applies, so the new name is checked against component rows
            // as well as parents.
            if (db.Taxes.Any(t => t.Name == contract.Name))
            {
                throw new ModelInvalidException("tax.error.duplicate");
            }

            // With components, Rate is their sum and the type is Combined, e.g. components at 5
            // and 7.5 give Rate 12.5; with a null or empty list, contract.Rate is used and the
            // type is Generic.
            var parent = new Tax
            {
                Name = contract.Name,
                Rate = contract.TaxComponents != null && contract.TaxComponents.Count > 0
                    ? contract.TaxComponents.Sum(t => t.Rate)
                    : contract.Rate,
                TaxType = contract.TaxComponents != null && contract.TaxComponents.Count > 0
                    ? TaxType.Combined
                    : TaxType.Generic,
                IsTaxComponent = false,
                TaxCalculationType = TaxCalculationType.Before
            };
            db.Taxes.Add(parent);

            // An empty list adds no children, matching the Generic type chosen above.
            if (contract.TaxComponents != null)
            {
                foreach(var comp in contract.TaxComponents) 
                {
                    // Each child takes parent.TaxID as its CombinedTaxID, read after the parent
                    // has been added to the context.
                    var child = createChildTax(parent.TaxID, comp);
                    db.Taxes.Add(child);
                }
            }

            await db.SaveChangesAsync();
        }

        /// <summary>
        /// The built component is always Generic and flagged as a component; the contract
        /// component's own TaxID and nested components are ignored.
        /// </summary>
        private Tax createChildTax(Guid parentTaxId, TaxContract component)
        {
            return new Tax
            {
                Name = component.Name,
                Rate = component.Rate,
                TaxType = TaxType.Generic,
                IsTaxComponent = true,
                CombinedTaxID = parentTaxId,
                TaxCalculationType = TaxCalculationType.Before
            };
        }

        /// <summary>
        /// Update an existing tax
        /// </summary>
        /// <param name="id">Tax id</param>
        /// <param name="contract">Tax model</param>
        public async Task UpdateTax(Guid id, TaxContract contract)
        {
            // The tax itself is excluded so that keeping an unchanged name passes.
            if (db.Taxes.Any(t => t.Name == contract.Name && t.TaxID != id))
            {
                throw new ModelInvalidException("tax.error.duplicate");
            }

            var existingTax = await db.Taxes.Include(i => i.TaxComponents).FirstOrDefaultAsync(t => t.TaxID == id);
            // An unknown id returns quietly without saving, while a duplicate name throws.
            if (existingTax == null)
            {
                return;
            }

            existingTax.Name = contract.Name;
            existingTax.Rate = contract.TaxComponents != null && contract.TaxComponents.Count > 0
                    ? contract.TaxComponents.Sum(t => t.Rate)
                    : contract.Rate;
            existingTax.TaxType = contract.TaxComponents != null && contract.TaxComponents.Count > 0
                    ? TaxType.Combined
                    : TaxType.Generic;

            // A null list leaves existing children untouched even though TaxType becomes Generic;
            // an empty list soft deletes every child below.
            if (contract.TaxComponents != null)
            {
                // Snapshot taken before the loop, so children added there take no part in matching
                // or removal.
                var existingChilds = existingTax.TaxComponents.ToList();
                contract.TaxComponents.ToList().ForEach(taxChild =>
                {
                    // Components are matched to existing children by TaxID; no match creates a new
                    // child, otherwise name and rate are copied in place.
                    var child = existingChilds.FirstOrDefault(i => i.TaxID == taxChild.TaxID);
                    if (child == null)
                    {
                        var newChild = createChildTax(existingTax.TaxID, taxChild);
                        db.Taxes.Add(newChild);
                        return;
                    }
                    child.Name = taxChild.Name;
                    child.Rate = taxChild.Rate;
                });
                // Existing children whose TaxID is absent from the contract are soft deleted; e.g.
                // children A and B with contract components A and C update A, add C and soft
                // delete B.
                existingChilds.Where(i => contract.TaxComponents.Any(j => j.TaxID == i.TaxID) == false).ToList().ForEach(i => i.SoftDelete());
            }

            await db.SaveChangesAsync();       
        }

        /// <summary>
        /// Delete a tax
        /// </summary>
        /// <param name="id">Tax id</param>
        public async Task DeleteTax(Guid id)
        {
            // A missing id returns without error, so DeleteMany passes over unknown ids.
            var existingTax = await db.Taxes.FirstOrDefaultAsync(t => t.TaxID == id);
            if (existingTax == null)
            {
                return;
            }
            existingTax.SoftDelete();

            // Children are found by CombinedTaxID because the parent was loaded without its
            // components.
            foreach(var child in await db.Taxes.Where(t => t.CombinedTaxID == id).ToListAsync())
            {
                child.SoftDelete();
            }

            await db.SaveChangesAsync();
        }

        /// <summary>
        /// Delete taxes
        /// </summary>
        /// <param name="ids">Tax ids</param>
        public async Task DeleteMany(Guid[] ids)
        {
            // Ids are handled one after another, each with its own save, so a failure part way
            // leaves earlier deletions committed.
            foreach (var id in ids)
            {
                await this.DeleteTax(id);
            }
        }
    }
}
