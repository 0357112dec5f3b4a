/*
 * Sub-modifier group adding the list of modifier options it contains.
 */
using System.Collections.Generic;
using AutoMapper;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class SubModifierGroupContract : SubModifierGroupBaseContract
    {
        public virtual List<ModifierOptionContract> ModifierOptions { get; set; }
    }
}
