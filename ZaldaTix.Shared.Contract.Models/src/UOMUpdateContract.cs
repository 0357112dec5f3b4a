/*
 * Editable unit-of-measure fields (symbol, description and class ID), tagged MapTo UOM for
 * applying updates.
 */
using System;
using System.Linq.Expressions;
using AutoMapper;
using Newtonsoft.Json;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;
using AutoMapper.QueryableExtensions;

namespace ZaldaTix.Shared.Contract.Models
{
    [MapTo(typeof(UOM))]
    public class UOMUpdateContract
    {
        public string Symbol { get; set; }
        public string Description { get; set; }
        public int UOMClassID { get; set; }
    }
}
