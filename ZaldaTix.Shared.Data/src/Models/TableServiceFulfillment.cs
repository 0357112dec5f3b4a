/*
 * A Fulfillment subtype that adds a table number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZaldaTix.Shared.Data.Models
{
    public class TableServiceFulfillment : Fulfillment
    {
        public int TableNumber { get; set; }
    }
}
