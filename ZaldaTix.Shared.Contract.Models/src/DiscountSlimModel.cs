/*
 * Slim read model holding only a discount's ID and name, tagged MapFrom Discount.
 */
using System;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapFrom(typeof(Discount))]
    public class DiscountSlimModel
    {
        public Guid DiscountID { get; set; }
        public string Name { get; set; }

    }
}
