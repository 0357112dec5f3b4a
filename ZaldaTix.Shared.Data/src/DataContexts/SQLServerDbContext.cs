using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Data.DataContexts
{
    /// <summary>
    /// Context for SQL Server; it takes only the generic options, so it cannot be subclassed with
    /// other options types the way the PostgreSQL and SQLite contexts can.
    /// </summary>
    public class SQLServerDbContext : DefaultDbContext
    {
        /// <summary>
        /// This constructor exists to supply the DbContextOptions to the base class constructor.  The options are a build for a
        /// SQL Server database with the connection string.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="dbContextEventListener"></param>
        public SQLServerDbContext(DbContextOptions<SQLServerDbContext> options, DbContextEventListener dbContextEventListener) : base(options, dbContextEventListener)
        {
        }


        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
        }


        /// <summary>
        /// No array converters are set here, so the sync-status arrays rely on the base model
        /// mapping.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
        }
    }
}
