using Microsoft.EntityFrameworkCore;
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
    }
}
