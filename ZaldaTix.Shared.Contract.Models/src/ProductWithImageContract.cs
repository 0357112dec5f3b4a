/*
 * Product contract plus an image string, also tagged MapFrom Item.
 */
using AutoMapper;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapFrom(typeof(Item))]
    public class ProductWithImageContract : ProductContract
    {
        public string Image { get; set; }
    }
}
