using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Services
{
    /// <summary>
    /// Lookup tables keyed by id that order processing reads from.
    /// </summary>
    public interface IOrderProcessingDataSource
    {
        /// <summary>
        /// Modifier Option key mapping
        /// </summary>
        Dictionary<Guid, ModifierOption> ModifierOptionDict { get; }
        
        /// <summary>
        /// Filled by Load; before Load runs, lookups must not be trusted.
        /// </summary>
        Dictionary<Guid, ModifierBinding> ModifierBindingDict { get; }
        
        Dictionary<Guid, ComboChoice> ComboChoiceDict { get; }

        /// <summary>
        /// Item key mapping
        /// </summary>
        Dictionary<Guid, LocationItem> ItemDict { get; }

        /// <summary>
        /// Discount key mapping
        /// </summary>
        Dictionary<Guid, Discount> DiscountDict { get; }
        
        /// <summary>
        /// Load required data for Order lines processing
        /// </summary>
        Task Load();
    }
}
