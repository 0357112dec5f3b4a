using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Data.DataContexts
{
    /// <summary>
    /// Context for PostgreSQL; the model comes unchanged from DefaultDbContext, so no array
    /// converters are set here.
    /// </summary>
    public class PostgreSqlDbContext : DefaultDbContext
    {
        /// <summary>
        /// This constructor exists to supply the DbContextOptions to the base class constructor.  The options are a build for a
        /// PostgreSQL database with the connection string.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="dbContextEventListener"></param>
        public PostgreSqlDbContext(DbContextOptions<PostgreSqlDbContext> options, DbContextEventListener dbContextEventListener) : base(options, dbContextEventListener)
        {
        }


        /// <summary>
        /// This constructor exists to supply a non-generic DbContextOptions to the base class constructor.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="dbContextEventListener"></param>
        protected PostgreSqlDbContext(DbContextOptions options, DbContextEventListener dbContextEventListener) : base(options, dbContextEventListener)
        {
        }


        /// <summary>
        /// Adds nothing beyond the base configuration; the provider comes from the options given to
        /// the constructor.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
        }


        /// <summary>
        /// No converters are set here, unlike the SQLite and in-memory contexts, so the array
        /// properties are mapped as the base model leaves them.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
        }
    }
}
