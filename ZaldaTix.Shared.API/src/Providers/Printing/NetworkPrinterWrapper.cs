/*
 * Adapts an ESCPOS_NET network printer to IBasePrinter, creating it from the context's IP and port
 * and forwarding writes and disposal to it.
 */
using ESCPOS_NET;

namespace ZaldaTix.Shared.API.Providers.Printing
{
	public class NetworkPrinterWrapper : IBasePrinter
	{
		private NetworkPrinter _printer;

		public NetworkPrinterWrapper(NetworkPrintingContext context)
		{
			_printer = new NetworkPrinter(context.Ip, context.Port, true);
		}

		public void Dispose()
		{
			_printer.Dispose();
		}

		public void Write(byte[] bytes)
		{
			_printer.Write(bytes);
		}
	}
}
