using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Linq;
using System.Reflection;

namespace ZaldaTix.Shared.Data
{
    public static class DbContextExtensions
    {
        private static readonly MethodInfo SetMethod = typeof(DbContext).GetMethod(nameof(DbContext.Set), Type.EmptyTypes);

        /// <summary>
        /// The DbSet of the entity type given at run time.
        /// </summary>
        public static IQueryable<object> Set(this DbContext context, Type entityType)
        {
            return context.Set<object>(entityType);
        }

        /// <summary>
        /// The DbSet of the entity type given at run time, seen as T (a base type or interface of it).
        /// </summary>
        public static IQueryable<T> Set<T>(this DbContext context, Type entityType)
        {
            return (IQueryable<T>)SetMethod.MakeGenericMethod(entityType).Invoke(context, null);
        }

        /// <summary>
        /// The row of the entity type with this key (one Guid per key property, in key order), query filters ignored.
        /// </summary>
        public static IQueryable<object> RowByKeys(this DbContext context, IEntityType entityType, Guid[] keys)
        {
            var keyNames = entityType.FindPrimaryKey().Properties.Select(p => p.Name).ToList();
            var rows = context.Set(entityType.ClrType).IgnoreQueryFilters();
            for (int i = 0; i < keyNames.Count; i++)
            {
                var keyName = keyNames[i];
                var keyValue = keys[i];
                rows = rows.Where(r => EF.Property<Guid>(r, keyName) == keyValue);
            }
            return rows;
        }
    }
}
