/*
 * Declares how an ESC/POS command emitter is picked for a given printing context.
 */
using ESCPOS_NET.Emitters;
using ZaldaTix.Shared.Data.Models;

namespace ZaldaTix.Shared.API.Providers
{
    public interface ICommandEmitterResolver
    {
        ICommandEmitter ResolveEmitter(PrintingContext context);
    }
}
