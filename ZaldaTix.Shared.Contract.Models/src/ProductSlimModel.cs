/*
 * Minimal item view with ID, name, optional category, active flag and composite type, tagged
 * MapFrom Item.
 */
using System;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapFrom(typeof(Item))]
    public class ProductSlimModel
    {
        public Guid ItemID { get; set; }
        public string Name { get; set; }
        public Guid? CategoryID { get; set; }
        public bool IsActive { get; set; }
        public CompositeItemType CompositeItemType { get; set; }
    }
}
