/*
 * An Entity Framework Core SQLite context for data transfer that keeps a database resolver from
 * its constructor, passes no event listener to the base context, and turns off its save-change
 * event.
 */
using Microsoft.EntityFrameworkCore;
using ZaldaTix.Shared.Data.DataContexts;

namespace ZaldaTix.Shared.ImportExport
{
    public class DataTransferDbContext : SQLiteDbContext
    {
        private readonly IDatabaseResolver _databaseResolver;

        /// <summary>
        /// Typing the options to this class lets dependency injection configure it apart from other
        /// SQLiteDbContext types.
        /// </summary>
        public DataTransferDbContext(DbContextOptions<DataTransferDbContext> options, IDatabaseResolver databaseResolver)
            : base(options, dbContextEventListener: null)
        {
            EnableSaveChangeEvent = false;
            _databaseResolver = databaseResolver;
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
        }
    }
}
