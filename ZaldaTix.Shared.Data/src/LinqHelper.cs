/*
 * Builds a typed lambda that reads one public property, chosen by a runtime name, as object.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ZaldaTix.Shared.Data
{
    public static class LinqHelper
    {
        public static Expression<Func<T, object>> GetPropertyLambdaExpression<T>(string name)
        {
            try
            {
                var objType = typeof(T);
                var property = GetPropertyInfo(objType, name);
                var parameter = Expression.Parameter(objType);
                // Converting to object boxes value-type properties so the lambda fits Func<T,
                // object>.
                return Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.PropertyOrField(parameter, property.Name), typeof(Object)), parameter);
            }
            catch (ArgumentException ex)
            {
                throw ex;
            }
        }

        private static PropertyInfo GetPropertyInfo(Type objType, string name)
        {
            var properties = objType.GetProperties();
            // Matching ignores case and takes the first hit, so "orderdate" resolves to OrderDate;
            // no match throws ArgumentException.
            var matchedProperty = properties.FirstOrDefault(p => p.Name.ToLower() == name.ToLower());
            if (matchedProperty == null)
            {
                throw new ArgumentException("name");
            }
            return matchedProperty;
        }
    }
}
