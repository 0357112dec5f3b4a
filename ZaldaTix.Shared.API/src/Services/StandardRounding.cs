/*
 * Rounds money to two decimals with midpoints away from zero, so 2.345 becomes 2.35 and -2.345
 * becomes -2.35.
 */
using System;

namespace ZaldaTix.Shared.API.Services
{
    public class StandardRounding : IStandardRounding
    {
        public decimal Round(decimal value)
        {
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }
    }
}
