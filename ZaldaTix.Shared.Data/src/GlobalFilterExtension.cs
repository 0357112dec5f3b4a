/*
 * Builds EF Core query filters of the form e => e.Property == value (or !=) from a property name
 * and a constant. The ApplyGlobalFilters methods walk the entity types in the model, optionally
 * only those assignable to a given type, and hand each to ApplyFilter, which sets the filter
 * through the model builder. CreateFilter builds the same lambda without setting it. AndFilter or
 * OrFilter merge such a lambda into whatever filter an entity type already has.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace ZaldaTix.Shared.Data
{
    public static class GlobalFilterExtension
    {
        public static void ApplyGlobalFilters<TProp>(
           this ModelBuilder modelBuilder,
           string propertyName,
           TProp value,
           FilterOperation filterOperation = FilterOperation.Equal)
        {
            // Entity types lacking the property, or declaring it with another type, are skipped
            // silently by ApplyFilter.
            foreach (IMutableEntityType entityType in modelBuilder.Model.GetEntityTypes())
            {
                modelBuilder.ApplyFilter(entityType, propertyName, value, filterOperation);
            }
        }

        public static void ApplyGlobalFilters<TModel, TProp>(
           this ModelBuilder modelBuilder,
           string propertyName,
           TProp value,
           FilterOperation filterOperation = FilterOperation.Equal)
        {
            foreach (IMutableEntityType entityType in modelBuilder.Model.GetEntityTypes())
            {
                // The check is on the CLR type, so a base class or interface selects every entity
                // type derived from it.
                if (typeof(TModel).IsAssignableFrom(entityType.ClrType))
                {
                    modelBuilder.ApplyFilter(entityType, propertyName, value, filterOperation);
                }
            }
        }

        public static void ApplyFilter<TProp>(
           this ModelBuilder modelBuilder,
           IMutableEntityType entityType,
           string propertyName,
           TProp value,
           FilterOperation filterOperation = FilterOperation.Equal)
        {

            var propertyInfo = entityType.FindProperty(propertyName);
            // The property type must equal TProp exactly: a Guid? property filtered with a Guid
            // value does not match, and nothing is applied.
            if (propertyInfo != null && propertyInfo.ClrType == typeof(TProp))
            {

                var parameter = Expression.Parameter(entityType.ClrType);

                var propertyMemberExpression = Expression.Property(parameter, propertyName);
                var constantValue = Expression.Constant(value);
                var propertyType = ((PropertyInfo)propertyMemberExpression.Member).PropertyType;
                var converted = Expression.Convert(constantValue, propertyType);

                LambdaExpression lambdaExpression;
                BinaryExpression filter;
                if (filterOperation == FilterOperation.NotEqual)
                {
                    filter = Expression.NotEqual(propertyMemberExpression, converted);
                }
                else
                {
                    filter = Expression.Equal(propertyMemberExpression, converted);
                }

                lambdaExpression = Expression.Lambda(filter, parameter);

                // HasQueryFilter sets the entity's single filter, so a later call for the same
                // type replaces this one; AndFilter or OrFilter combine instead.
                modelBuilder.Entity(entityType.ClrType).HasQueryFilter(lambdaExpression);
            }
        }

        public static LambdaExpression CreateFilter<TProp>(
            this IMutableEntityType entityType,
           string propertyName,
           TProp value,
           FilterOperation filterOperation = FilterOperation.Equal)
        {

            var propertyInfo = entityType.FindProperty(propertyName);
            if (propertyInfo != null && propertyInfo.ClrType == typeof(TProp))
            {

                var parameter = Expression.Parameter(entityType.ClrType);

                var propertyMemberExpression = Expression.Property(parameter, propertyName);
                var constantValue = Expression.Constant(value);
                var propertyType = ((PropertyInfo)propertyMemberExpression.Member).PropertyType;
                var converted = Expression.Convert(constantValue, propertyType);

                BinaryExpression binaryExpression;
                if (filterOperation == FilterOperation.NotEqual)
                {
                    binaryExpression = Expression.NotEqual(propertyMemberExpression, converted);
                }
                else
                {
                    binaryExpression = Expression.Equal(propertyMemberExpression, converted);
                }

                return Expression.Lambda(binaryExpression, parameter);
            }

            // Unlike ApplyFilter, a missing or mistyped property here throws instead of being
            // skipped.
            throw new InvalidOperationException($"Could not find property name {propertyName} or property type mismatch");
        }

        public static void AndFilter(this IMutableEntityType target, LambdaExpression filter)
        {
            target.AddFilter(filter, Expression.AndAlso);
        }

        public static void OrFilter(this IMutableEntityType target, LambdaExpression filter)
        {
            target.AddFilter(filter, Expression.OrElse);
        }

        private static void AddFilter(this IMutableEntityType target, LambdaExpression filter, Func<Expression, Expression, BinaryExpression> mergeExpression)
        {
            var query = target.GetQueryFilter();
            if (query == null)
            {
                // no query is defined for this entity, so just turn the given filter into the main query
                target.SetQueryFilter(filter);
                return;
            }

            // Assumes the existing filter has exactly one parameter, the entity.
            var parameter = query.Parameters[0];
            var body = query.Body;

            // The new body is moved onto the existing filter's parameter; without this, the merged
            // lambda would refer to a parameter it does not declare. For example, existing e =>
            // e.A == 1 and new x => x.B == 2 under AndFilter give e => e.A == 1 && e.B == 2.
            var replacedExpression =
                filter.Body.ReplaceParameter(filter.Parameters[0], parameter);

            var newExpression = mergeExpression(body, replacedExpression);
            target.SetQueryFilter(Expression.Lambda(newExpression, parameter));
        }

        /// <summary>
        /// Any value other than NotEqual produces an equality test.
        /// </summary>
        public enum FilterOperation
        {
            Equal,
            NotEqual
        }
    }
}
