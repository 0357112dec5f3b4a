/*
 * Reads the unit-of-measure lists. Each is projected to contracts and loaded without change
 * tracking, so the results are read-only snapshots.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZaldaTix.Shared.Contract;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.Common;
using ZaldaTix.Shared.API.Services.Interfaces;

namespace ZaldaTix.Shared.API.Services
{
    public class UOMService : IUOMService
    {
        private DefaultDbContext db;
        public UOMService(DefaultDbContext dbContext)
        {
            db = dbContext;
        }
        public Task<List<UOMContract>> GetUOMs()
        {
            // Units are read together with their UOMClass.
            return db.UOM.Include(u => u.UOMClass).SelectTo<UOM, UOMContract>().AsNoTracking().ToListAsync();
        }

        public Task<List<UOMClassContract>> GetUOMClasses()
        {
            return db.UOMClass.SelectTo<UOMClass, UOMClassContract>().AsNoTracking().ToListAsync();
        }

    }
}
