/*
 * Describes an export: a type, an entity name and a list of pairs, each pairing a source path with
 * a target name.
 */
using System.Collections.Generic;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class ExportModel
    {
        public string Type { get; set; }
        public string EntityName { get; set; }
        public List<ExportPair> Mapping { get; set; }
    }

    public class ExportPair
    {
        public string SourcePath { get; set; } // item.categpory
        public string To { get; set; }
    }

}
