using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZaldaTix.Shared.Data
{
    public class EntityLookup
    {
        private const string ASSEMBLY_NAME = "ZaldaTix.Shared.Data";
        private const string NAMESPACE = "ZaldaTix.Shared.Data.Models";

        public IEnumerable<Type> GetAllTenantEntityTypes()
        {
            return GetAllTenantBasedEntityTypes();
        }

        /// <summary>
        /// Returns tenant entity types so that each type comes after the types it references. For
        /// example, a type with a Location property and a LocationID property is listed after
        /// Location.
        /// </summary>
        public IList<Type> GetAllTenantEntitiyTypesSortByDependency(DataScope? dataScope = null)
        {
            var types = GetAllTenantBasedEntityTypes()
                .Where(c =>
                {
                    // When a scope is given, types with no DataScopeAttribute are excluded,
                    // because their scope is null. CompanyOrLocation takes the types tagged
                    // Company, Location or CompanyOrLocation; any other scope matches exactly.
                    if (dataScope.HasValue == true)
                    {
                        var customDataScope = c.GetCustomAttribute<DataScopeAttribute>()?.DataScope;
                        if (dataScope == DataScope.CompanyOrLocation)
                            return customDataScope == DataScope.Company || customDataScope == DataScope.Location || customDataScope == DataScope.CompanyOrLocation;
                        return customDataScope == dataScope;
                    }
                    return true;
                }).Select(c => new Tuple<Type, PropertyInfo[]>(c, c.GetProperties(BindingFlags.Instance | BindingFlags.Public)))
                .ToList();



            List<Type> sortedTypesByRef = new List<Type>();
            SortTenantEntityTypesByRef(types, sortedTypesByRef);
            return sortedTypesByRef;
        }

        /// <summary>
        /// Sort tenant's base entity types by getting the entity with no dependency first
        /// </summary>
        private static void SortTenantEntityTypesByRef(
            List<Tuple<Type, PropertyInfo[]>> remainingTenantEntityTypes,
            List<Type> sortedTenantEntityTypes)
        {
            // Each pass moves every type whose referenced types have all been emitted. Passes
            // repeat until every type is placed. A pass that places none (a reference cycle) places
            // the last remaining type regardless, so the loop always ends.
            while (remainingTenantEntityTypes.Count > 0)
            {
                int countBeforePass = remainingTenantEntityTypes.Count;
                // The loop runs backwards so that RemoveAt does not shift entries that have not
                // been visited yet.
                for (int i = remainingTenantEntityTypes.Count - 1; i >= 0; i--)
                {
                    Tuple<Type, PropertyInfo[]> entityTypeWithProps = remainingTenantEntityTypes[i];
                    // check for remaining source type of entity prop type that can be found in other entities.
                    bool hasRemainingEntityPropType = entityTypeWithProps.Item2.Any(c =>
                       entityTypeWithProps.Item1 != c.PropertyType
                        && entityTypeWithProps.Item2.Any(t => t.Name.ToLower() == (c.Name + "ID").ToLower())
                        && remainingTenantEntityTypes.Any(t => t.Item1 == c.PropertyType));

                    if (hasRemainingEntityPropType == false)
                    {
                        sortedTenantEntityTypes.Add(entityTypeWithProps.Item1);
                        remainingTenantEntityTypes.RemoveAt(i);
                    }
                }
                if (remainingTenantEntityTypes.Count == countBeforePass)
                {
                    sortedTenantEntityTypes.Add(remainingTenantEntityTypes[^1].Item1);
                    remainingTenantEntityTypes.RemoveAt(remainingTenantEntityTypes.Count - 1);
                }
            }
        }


        protected virtual IEnumerable<Type> GetAllTenantBasedEntityTypes()
        {
            // The namespace must match exactly, so types in sub-namespaces of Models are not
            // included. Types derived from ShadowTenantSoftDeleteEntityBase are dropped.
            var assembly = Assembly.Load(ASSEMBLY_NAME);
            return GetAllTypesThatImplementInterface<ITenantEntity>(assembly, NAMESPACE)
                .Where(c => c.IsAssignableTo(typeof(ShadowTenantSoftDeleteEntityBase)) == false);
        }

        protected IEnumerable<Type> GetAllTypesThatImplementInterface<T>(Assembly assembly, string nameSpace = null)
        {
            if (nameSpace != null)
            {

                return assembly.GetTypes().Where(type => String.Equals(type.Namespace, nameSpace, StringComparison.Ordinal) && typeof(T).IsAssignableFrom(type) && type.IsInterface == false);
            }
            else
            {
                return assembly.GetTypes().Where(type => typeof(T).IsAssignableFrom(type) && type.IsInterface == false);
            }
        }
    }
}
