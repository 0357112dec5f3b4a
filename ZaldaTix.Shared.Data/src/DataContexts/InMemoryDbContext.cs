/*
 * Configures the in-memory variant of DefaultDbContext: after the base model is built, the Guid[]
 * EntityKeys and string[] ModifiedProperties of DataChangeSyncStatus are each mapped to a single
 * semicolon-joined string.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Data.DataContexts
{
    public class InMemoryDbContext : DefaultDbContext
    {
        public InMemoryDbContext(DbContextOptions<InMemoryDbContext> options, DbContextEventListener dbContextEventListener)
            : base(options, dbContextEventListener)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // A Guid array {a, b} is stored as "a;b". On read, empty segments are dropped, so ""
            // yields an empty array, and Guid.Parse throws on any segment that is not a Guid.
            var GuidArrayStringConverter = new ValueConverter<Guid[], string>(
                    v => string.Join(";", v),
                    v => v.Split(";", StringSplitOptions.RemoveEmptyEntries).Select(val => Guid.Parse(val)).ToArray()
                    );

            // Elements are split on every ";" when read, and empty elements are dropped.
            var StringArrayStringConverter = new ValueConverter<string[], string>(
                    v => string.Join(";", v),
                    v => v.Split(";", StringSplitOptions.RemoveEmptyEntries).Select(val => val).ToArray()
                    );

            modelBuilder.Entity<DataChangeSyncStatus>()
                .Property(e => e.EntityKeys)
                .HasConversion(GuidArrayStringConverter);

            modelBuilder.Entity<DataChangeSyncStatus>()
                .Property(e => e.ModifiedProperties)
                .HasConversion(StringArrayStringConverter);
        }
    }
}
