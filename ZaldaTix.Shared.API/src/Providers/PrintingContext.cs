/*
 * Base for printer descriptions; each subclass reports which PrinterType it is.
 */
namespace ZaldaTix.Shared.API.Providers
{
    public abstract class PrintingContext
    {
        public abstract PrinterType PrinterType { get; }
    }
}
