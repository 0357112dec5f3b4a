namespace ZaldaTix.Shared.API.Services.Interfaces
{
    /// <summary>
    /// Gives the report generator for an export type (ReportGeneratorProvider.GetGenerator).
    /// </summary>
    public delegate ReportGenerator GeneratorProviderFunction(ExportType type);
}
