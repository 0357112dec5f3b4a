using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Data;
using ZaldaTix.Shared.Data.DataContexts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Reads the entity model of the context: entities are named by their class name, and a path is
    /// the property names from the entity down to a scalar, joined with dots (e.g. "Category.Name").
    /// </summary>
    public class ExportService : IExportService
    {
        private readonly DefaultDbContext _dbContext;

        public ExportService(DefaultDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public string[] GetAvailableEntities()
        {
            return ExportableEntityTypes()
                .Select(e => e.ClrType.Name)
                .Distinct()
                .OrderBy(name => name)
                .ToArray();
        }

        /// <summary>
        /// Depth 1 gives the entity's own scalar properties; each further level follows the
        /// single-valued navigations one step more, so depth 2 adds e.g. "Category.Name".
        /// </summary>
        public string[] GetMapablePaths(string entityName, int depth = 1)
        {
            var paths = new List<string>();
            CollectPaths(FindEntityType(entityName), "", depth, paths);
            return paths.ToArray();
        }

        /// <summary>
        /// One dictionary per row, keyed by the paths as given; a value missing on the way (a null
        /// navigation or a null property) is an empty string.
        /// </summary>
        public Dictionary<string, string>[] GetValues(string entityName, string[] paths)
        {
            var entityType = FindEntityType(entityName);
            // Each path is resolved against the model first, so its navigations can be included.
            var resolved = paths.Select(path => ResolvePath(entityType, path)).ToList();
            var query = _dbContext.Set(entityType.ClrType);
            foreach (var include in resolved.Where(r => r.Count > 1)
                .Select(r => string.Join(".", r.Take(r.Count - 1).Select(p => p.Name))).Distinct())
            {
                query = query.Include(include);
            }
            return query.AsNoTracking().ToList().Select(row =>
            {
                var values = new Dictionary<string, string>();
                for (int i = 0; i < paths.Length; i++)
                {
                    object value = row;
                    foreach (var property in resolved[i])
                    {
                        value = value == null ? null : property.PropertyInfo.GetValue(value);
                    }
                    values[paths[i]] = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
                }
                return values;
            }).ToArray();
        }

        private void CollectPaths(IEntityType entityType, string prefix, int depth, List<string> paths)
        {
            if (depth < 1)
            {
                return;
            }
            foreach (var property in entityType.GetProperties().Where(p => p.PropertyInfo != null))
            {
                paths.Add(prefix + property.Name);
            }
            foreach (var navigation in entityType.GetNavigations().Where(n => !n.IsCollection && n.PropertyInfo != null))
            {
                CollectPaths(navigation.TargetEntityType, prefix + navigation.Name + ".", depth - 1, paths);
            }
        }

        /// <summary>
        /// Names are matched without regard to case; every step but the last must be a
        /// single-valued navigation and the last a scalar property.
        /// </summary>
        private static List<IReadOnlyPropertyBase> ResolvePath(IEntityType entityType, string path)
        {
            var steps = new List<IReadOnlyPropertyBase>();
            var names = path.Split('.');
            var current = entityType;
            for (int i = 0; i < names.Length; i++)
            {
                if (i < names.Length - 1)
                {
                    var navigation = current.GetNavigations().FirstOrDefault(n => !n.IsCollection && n.PropertyInfo != null
                        && string.Equals(n.Name, names[i], StringComparison.OrdinalIgnoreCase));
                    if (navigation == null)
                    {
                        throw new ModelInvalidException($"Path '{path}' is not mapable on {entityType.ClrType.Name}.");
                    }
                    steps.Add(navigation);
                    current = navigation.TargetEntityType;
                }
                else
                {
                    var property = current.GetProperties().FirstOrDefault(p => p.PropertyInfo != null
                        && string.Equals(p.Name, names[i], StringComparison.OrdinalIgnoreCase));
                    if (property == null)
                    {
                        throw new ModelInvalidException($"Path '{path}' is not mapable on {entityType.ClrType.Name}.");
                    }
                    steps.Add(property);
                }
            }
            return steps;
        }

        private IEntityType FindEntityType(string entityName)
        {
            var entityType = ExportableEntityTypes()
                .FirstOrDefault(e => string.Equals(e.ClrType.Name, entityName, StringComparison.OrdinalIgnoreCase));
            if (entityType == null)
            {
                throw new NotFoundException($"Entity '{entityName}' is not available for export.");
            }
            return entityType;
        }

        /// <summary>
        /// Entity types with a class of their own that can be queried as a set: owned types and
        /// shared-type entities (join tables) are left out.
        /// </summary>
        private IEnumerable<IEntityType> ExportableEntityTypes()
        {
            return _dbContext.Model.GetEntityTypes().Where(e => !e.IsOwned() && !e.HasSharedClrType);
        }
    }
}
