using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using ZaldaTix.Shared.Data.Models;
using System;
using System.Data;
using System.Linq;

namespace ZaldaTix.Shared.Data.DataContexts
{
    /// <summary>
    /// Context for SQLite, which stores the sync-status arrays as ";" separated text.
    /// </summary>
    public class SQLiteDbContext : DefaultDbContext
    {
        /// <summary>
        /// This constructor exists to supply the DbContextOptions to the base class constructor.  The options are a build for a
        /// SQLite database with the connection string.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="dbContextEventListener"></param>
        public SQLiteDbContext(DbContextOptions<SQLiteDbContext> options, DbContextEventListener dbContextEventListener) : base(options, dbContextEventListener)
        {

        }


        /// <summary>
        /// This constructor exists to supply a non-generic DbContextOptions to the base class constructor.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="dbContextEventListener"></param>
        protected SQLiteDbContext(DbContextOptions options, DbContextEventListener dbContextEventListener) : base(options, dbContextEventListener)
        {

        }


        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
        }


        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Same encoding as the in-memory context, so "a;b" stored for two guids comes back as
            // two guids; an entry that is not a guid throws on read.
            var GuidArrayStringConverter = new ValueConverter<Guid[], string>(
                    v => string.Join(";", v),
                    v => v.Split(";", StringSplitOptions.RemoveEmptyEntries).Select(val => Guid.Parse(val)).ToArray()
                    );

            // Entries containing ";" split apart on read, and empty entries are dropped, so ["x",
            // ""] is read back as ["x"].
            var StringArrayStringConverter = new ValueConverter<string[], string>(
                    v => string.Join(";", v),
                    v => v.Split(";", StringSplitOptions.RemoveEmptyEntries).Select(val => val).ToArray()
                    );

            // Stored values must keep this format; changing the separator makes existing rows
            // unreadable.
            modelBuilder.Entity<DataChangeSyncStatus>()
                .Property(e => e.EntityKeys)
                .HasConversion(GuidArrayStringConverter);

            modelBuilder.Entity<DataChangeSyncStatus>()
                .Property(e => e.ModifiedProperties)
                .HasConversion(StringArrayStringConverter);
        }
    }
}
