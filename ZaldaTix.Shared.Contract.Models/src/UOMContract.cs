/*
 * Unit of measure adding the name of its class.
 */
using AutoMapper;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.Contract.Models
{
    public class UOMContract : UOMBaseContract
    {
        public string UOMClassName { get; set; }
    }
}
