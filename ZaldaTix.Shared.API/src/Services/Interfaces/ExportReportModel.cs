/*
 * Holds tabular export data: one header row plus body rows of string cells.
 */
using System.Collections.Generic;

namespace ZaldaTix.Shared.API.Services.Interfaces
{
    public class ExportReportModel
    {
        public ICollection<string> Header { get; set; }

        public ICollection<ICollection<string>> Body { get; set; }
    }
}
