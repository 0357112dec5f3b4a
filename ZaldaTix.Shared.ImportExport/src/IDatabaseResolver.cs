namespace ZaldaTix.Shared.ImportExport
{
    public interface IDatabaseResolver
    {
        /// <summary>
        /// Declares read-only name and path properties, plus methods to create the database folder
        /// and to delete the database.
        /// </summary>
        string DatabaseName { get; }
        string DatabasePath { get; }
        string DatabaseFullPath { get; }

        void EnsureCreateDatabaseFolder();
        void DeleteDatabase();
    }
}
