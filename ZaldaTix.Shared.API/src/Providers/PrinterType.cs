/*
 * Enumerates two printer kinds, NETWORK and LOCAL; NETWORK is the default zero value.
 */
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Shared.API.Providers
{
    public enum PrinterType
    {
        NETWORK,
        LOCAL
    }
}
