/*
 * Time clock entry adding its creation time and clock type to the base contract.
 */
using System;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.Contract.Models
{
    public class TimeClockContract : TimeClockBaseContract
    {

        public DateTimeOffset CreatedOn { get; set; }
        public TimeClockType Type { get; set; }
    }
}
