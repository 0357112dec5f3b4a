using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services.Interfaces
{
    /// <summary>
    /// Numbering starts at zero, so reordering or inserting members changes the int value of the
    /// later ones.
    /// </summary>
    public enum ExportType : int { 
        TEXT,
        CSV,
        XLS,
        XLSX,
        JSON
    }

    /// <summary>
    /// Provide functionalities to export data to tabular format which includes header, and datas
    /// </summary>
    public interface IExportService
    {
        /// <summary>
        /// Get all available entities to be exported
        /// </summary>
        string[] GetAvailableEntities();

        /// <summary>
        /// Given an entity name, get names which can be used as column name in the export file.
        /// </summary>
        /// <param name="entityName">Entity name to be inspected</param>
        /// <param name="depth">How deep should the metadata navigate, depth of 1 will show child property paths and its names, depth 2 will navigate until grand childs</param>
        /// <returns>Mapable target paths</returns>
        string[] GetMapablePaths(string entityName, int depth = 1);

        /// <summary>
        /// Export datas with given paths
        /// </summary>
        /// <param name="entityName">Entity name to be exported</param>
        /// <param name="paths">Paths of the values to be exported</param>
        Dictionary<string, string>[] GetValues(string entityName, string[] paths);
    }
}
