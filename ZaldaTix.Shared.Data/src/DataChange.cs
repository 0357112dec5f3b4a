using System;
using Newtonsoft.Json.Linq;

namespace ZaldaTix.Shared.Data
{
    /// <summary>
    /// One changed row of a DataChanges: the entity type's name in the model, its key, what happened,
    /// the properties a modification changed and the row's values (none for a deletion).
    /// </summary>
    public class DataChange
    {
        public string EntityName { get; set; }
        public Guid[] EntityKeys { get; set; }
        public DataChangeAction Action { get; set; }
        public string[] ModifiedProperties { get; set; }
        public JObject Values { get; set; }
    }
}
