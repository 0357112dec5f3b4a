/*
 * Describes a network printer reached by IP address and port, reporting PrinterType NETWORK.
 */
namespace ZaldaTix.Shared.API.Providers
{
    public class NetworkPrintingContext : PrintingContext
    {
        public string Ip { get; set; }
        public int Port { get; set; }
        public override PrinterType PrinterType => PrinterType.NETWORK;
    }
}
