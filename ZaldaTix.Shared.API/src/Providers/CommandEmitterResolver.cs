/*
 * Resolves the ESC/POS command emitter, always an EPSON one whatever the printing context.
 */
using ESCPOS_NET.Emitters;

namespace ZaldaTix.Shared.API.Providers
{
    public class CommandEmitterResolver : ICommandEmitterResolver
    {
        public ICommandEmitter ResolveEmitter(PrintingContext context)
        {
            return new EPSON();
        }
    }
}
