using System;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    /// <summary>
    /// An item offered as a modifier ingredient.
    /// </summary>
    [MapFrom(typeof(Item))]
    public class IngredientContract
    {
        public Guid ItemID { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
