using ESCPOS_NET;
using ESCPOS_NET.Emitters;
using ESCPOS_NET.Utilities;
using ZaldaTix.Shared.API.Providers.Printing;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;
using System;
using System.Threading.Tasks;

namespace ZaldaTix.Shared.API.Providers
{
	/// <summary>
	/// Formats receipts as fixed-width text rows and sends them to printers made by the factory.
	/// </summary>
	public class PrintingProvider : IPrintingProvider
	{
		private ICommandEmitterResolver _commandEmitterResolver;
		private IPrinterFactory _printerFactory;
		private ILogService _logService;

		public PrintingProvider(ICommandEmitterResolver emitterResolver, IPrinterFactory printerFactory, ILogService logService)
		{
			_commandEmitterResolver = emitterResolver;
			_printerFactory = printerFactory;
			_logService = logService;
		}

		/// <summary>
		/// The emitter is resolved without a printing context, and the bytes carry no
		/// Initialize/Enable prefix, unlike PrintReceipt.
		/// </summary>
		public byte[] CreateRawPrintData(Receipt receipt)
		{
			var cmd = _commandEmitterResolver.ResolveEmitter(null);
			return CreatePrintData(cmd, receipt);
		}

		/// <summary>
		/// Runs on the thread pool. Failures are logged and never thrown, so the returned task
		/// completes even when nothing printed.
		/// </summary>
		public Task PrintRaw(PrintingContext context, byte[] rawBytes)
		{
			return Task.Run(() =>
			{
				try
				{
					using (var printer = _printerFactory.CreatePrinter(context))
					{
						printer.Write(rawBytes);
					}
				}
				catch (Exception ex)
				{
					_logService.WriteApiError($"PrintingProvider.PrintRaw", ex);
				}
			});

		}

		/// <summary>
		/// Unlike PrintRaw, connection and write errors reach the caller.
		/// </summary>
		public void PrintReceipt(PrintingContext context, Receipt receipt)
		{
			using (var printer = _printerFactory.CreatePrinter(context))
			{
				var cmd = _commandEmitterResolver.ResolveEmitter(context);

				//the quickest way to clear out a printer's buffer and reset it is to send it the Initialize command
				FlushAndInitialize(printer, cmd);

				printer.Write(CreatePrintData(cmd, receipt));
			}
		}

		public void PrintTestPage(PrintingContext context)
		{
			using (var printer = _printerFactory.CreatePrinter(context))
			{
				var cmd = _commandEmitterResolver.ResolveEmitter(context);

				//the quickest way to clear out a printer's buffer and reset it is to send it the Initialize command
				FlushAndInitialize(printer, cmd);

				printer.Write(
					ByteSplicer.Combine(
						cmd.PrintLine("================================"),
						cmd.PrintLine($"ZaldaTix PRN Test - {DateTime.Now:ddMMyyyyHHmmss}"),
						cmd.PrintLine("================================")
					));
			}
		}

		private byte[] CreatePrintData(ICommandEmitter cmd, Receipt receipt)
		{
			var order = receipt.Order;

			//sorta hacky, but build our own print requests
			var builder = new ByteArrayBuilder();

			builder.Append(cmd.PrintLine("Order No: " + order.OrderNo));
			builder.Append(cmd.CreateDivider());
			// Header follows the order line columns: 5 for quantity, 28 for name, 9 for price.
			builder.Append(cmd.PrintLine("QTY  Name                            Price"));
			builder.Append(cmd.CreateDivider());

			foreach(var orderLine in order.OrderLines)
			{
				PrintOrderLine(orderLine, builder, cmd);
			}

			builder.Append(cmd.CreateDivider());
			builder.Append(cmd.PrintLine($"Sub Total: {order.Subtotal:0.00}"));
			builder.Append(cmd.PrintLine($"Sale Tax : {order.TaxAmount:0.00}"));
			builder.Append(cmd.PrintLine($"Total    : {order.TotalDueAmount:0.00}"));
			builder.Append(cmd.CreateDivider());

			return builder.ToArray();
		}

		/// <summary>
		/// This is a very hacky way to reset the printer since there doesn't appear to be a good way to clear the buffer
		/// </summary>
		/// <param name="printer"></param>
		/// <param name="cmd"></param>
		private void FlushAndInitialize(IBasePrinter printer, ICommandEmitter cmd)
		{
			printer.Write(cmd.Initialize());
			printer.Write(cmd.Enable());
		}

		private void PrintOrderLine(OrderLine orderLine, ByteArrayBuilder builder, ICommandEmitter cmd)
		{
			// Each row comes back padded to exactly 28 characters, which keeps the price column
			// aligned.
			var textLines = orderLine.Item.Name.CreateTextBlock(28);
			// A blank name yields no rows, so 28 spaces hold the price in its column.
			var firstLine = textLines.Length > 0 ? textLines[0] : "".PadRight(28);

			//QTY  Name                 Price
			var lineText = $"{orderLine.OrderQuantity,-5}{firstLine}{orderLine.Subtotal,9:0.00}";
			// E.g. quantity 2 and subtotal 12.5 give "2    " + 28-char name + "    12.50", 42
			// characters in all. A longer quantity or price widens the row.
			builder.Append(cmd.PrintLine(lineText));

			// Continuation rows sit under the name column and leave the price column blank.
			for (int i = 1; i < textLines.Length; i++)
			{
				builder.Append(cmd.PrintLine($"     {textLines[i]}         ")); //pad the 5 chars 7 chars = 12, then pad 28 more then pad 9 more
			}

			if (orderLine.OrderLineModifiers != null)
			{
				foreach (var modifier in orderLine.OrderLineModifiers)
				{
					// Falls back from the item name to the display name, then to no text at all.
					var modText = modifier.ModifierOption.Item?.Name ?? modifier.ModifierOption.DisplayName ?? "";
					// The "  - " prefix uses 4 of the 28 columns, and wrapped rows are indented 4
					// spaces under the text.
					var modTextLines = modText.CreateTextBlock(28, "  - ");
					var firstModTextLine = modTextLines.Length > 0 ? modTextLines[0] : "".PadRight(28);
					builder.Append(cmd.PrintLine($"     {firstModTextLine}         ")); //pad the 5 chars 7 chars = 12, then pad 28 more then pad 9 more

					for (int i = 1; i < modTextLines.Length; i++)
					{
						builder.Append(cmd.PrintLine($"     {modTextLines[i]}         ")); //pad the 5 chars 7 chars = 12, then pad 28 more then pad 9 more
					}
				}
			}
		}
	}
}
