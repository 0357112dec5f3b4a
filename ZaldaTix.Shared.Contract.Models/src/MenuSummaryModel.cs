using System;
using System.Collections.Generic;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// Menu with its item count and category names.
    /// </summary>
    public class MenuSummaryModel
    {
        public Guid MenuID { get; set; }
        public string Name { get; set; }
        public string DefaultBGColor { get; set; }
        public int ItemCount { get; set; }
        public List<string> ItemCategories { get; set; }
        public bool IsUserDefinedMenu { get; set; }
    }
}
