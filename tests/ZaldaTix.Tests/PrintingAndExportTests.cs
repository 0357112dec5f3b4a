/*
 * Exercises PrintingProvider and the report generators directly, without the DI container. Print
 * jobs go to a loopback TCP listener acting as a network printer, and reports are rendered to CSV
 * or Excel bytes and read back. Receive binds the listener, starts accepting before the job runs,
 * and returns every byte received once the provider closes the connection. Report is shared sample
 * data whose first value holds both a comma and quotes, so it tests escaping in every format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using NPOI.SS.UserModel;
using Xunit;
using ZaldaTix.Shared.API.Providers;
using ZaldaTix.Shared.API.Services.Export;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Tests
{
    public class PrintingAndExportTests
    {
        /// <summary>
        /// Built once from concrete parts, so these tests don't depend on how services are
        /// registered.
        /// </summary>
        private static readonly PrintingProvider Provider = new PrintingProvider(new CommandEmitterResolver(), new PrinterFactory(), new LogService());

        /// <summary>Runs the print job against a local TCP "printer" and returns every byte it received.</summary>
        private static async Task<byte[]> Receive(Action<PrintingContext> print)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // Accepting starts before the job, so the connection is picked up as soon as the
                // provider connects.
                var accept = listener.AcceptTcpClientAsync();
                print(new NetworkPrintingContext { Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port });
                using var client = await accept;
                using var received = new MemoryStream();
                // Reads until the provider closes the socket, so a job that left the connection
                // open would stall here.
                await client.GetStream().CopyToAsync(received);
                return received.ToArray();
            }
            finally
            {
                // Stops the listener even when the job throws, which frees the port.
                listener.Stop();
            }
        }

        [Fact]
        public async Task PrintReceipt_SendsInitialiseThenTheReceiptLines()
        {
            var order = new Order
            {
                OrderNo = "A-0007", Subtotal = 12.5m, TaxAmount = 0.88m, TotalDueAmount = 13.38m,
                OrderLines = new List<OrderLine>
                {
                    new OrderLine
                    {
                        Item = new Item { Name = "Pad Thai" }, OrderQuantity = 2, Subtotal = 12.5m,
                        OrderLineModifiers = new List<OrderLineModifier> { new OrderLineModifier { ModifierOption = new ModifierOption { DisplayName = "Extra Egg" } } }
                    }
                }
            };

            var bytes = await Receive(context => Provider.PrintReceipt(context, new Receipt { Order = order }));

            // Every job begins with the same fixed five-byte prefix, so the text starts at offset
            // 5.
            Assert.Equal(new byte[] { 0x1B, 0x40, 0x1B, 0x3D, 0x01 }, bytes.Take(5));
            var lines = Encoding.ASCII.GetString(bytes, 5, bytes.Length - 5).Split('\n');
            Assert.Equal("Order No: A-0007", lines[0]);
            // "Pad Thai" has 8 characters plus 20 spaces, giving the same 28-character name
            // column. The 12.50 is the line's Subtotal, printed with two decimals.
            Assert.Contains("2    Pad Thai" + new string(' ', 20) + "    12.50", lines);
            // Modifiers print on their own indented line, so the check trims the line before
            // comparing.
            Assert.Contains(lines, l => l.Trim() == "- Extra Egg");
            // The total line shows TotalDueAmount with two decimals.
            Assert.Contains("Total    : 13.38", lines);
        }

        [Fact]
        public async Task PrintTestPage_SendsInitialiseThenTheTestLine()
        {
            var bytes = await Receive(context => Provider.PrintTestPage(context));

            Assert.Equal(new byte[] { 0x1B, 0x40, 0x1B, 0x3D, 0x01 }, bytes.Take(5));
            Assert.Contains("ZaldaTix PRN Test - ", Encoding.ASCII.GetString(bytes));
        }

        [Fact]
        public async Task PrintRaw_SwallowsAConnectionFailureThatPrintTestPageThrows()
        {
            // Binding a listener and then stopping it leaves a port where nothing listens, so the
            // connection is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var context = new NetworkPrintingContext { Ip = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port };
            listener.Stop();

            // PrintRaw finishes without throwing on the refused connection, while PrintTestPage
            // lets the SocketException out.
            await Provider.PrintRaw(context, new byte[] { 0x1B, 0x40 });
            Assert.ThrowsAny<SocketException>(() => Provider.PrintTestPage(context));
        }

        private static readonly ExportReportModel Report = new ExportReportModel
        {
            Header = new List<string> { "Name", "Price" },
            Body = new List<ICollection<string>> { new List<string> { "Tea, \"hot\"", "2.50" }, new List<string> { "Cake", "4" } }
        };

        [Fact]
        public void CsvReport_QuotesValuesWithCommasAndReadsBackRowByRow()
        {
            var csv = Encoding.UTF8.GetString(ReportGeneratorProvider.GetGenerator(ExportType.CSV).Create(Report));

            var lines = csv.Split(Environment.NewLine);
            // Values with a comma or quotes are wrapped in quotes, with the inner quotes doubled;
            // plain values stay bare. Every row ends with a newline, so the split leaves an empty
            // last element.
            Assert.Equal(new[] { "Name,Price", "\"Tea, \"\"hot\"\"\",2.50", "Cake,4", "" }, lines);
            // A line break alone forces quoting, and so do quotes without any comma.
            var multiLine = new ExportReportModel { Header = new List<string> { "Note" }, Body = new List<ICollection<string>> { new List<string> { "a\nb" }, new List<string> { "say \"hi\"" } } };
            Assert.Equal("Note" + Environment.NewLine + "\"a\nb\"" + Environment.NewLine + "\"say \"\"hi\"\"\"" + Environment.NewLine,
                Encoding.UTF8.GetString(ReportGeneratorProvider.GetGenerator(ExportType.CSV).Create(multiLine)));
        }

        [Theory]
        [InlineData(ExportType.XLS)]
        [InlineData(ExportType.XLSX)]
        public void ExcelReport_ReadsBackWithHeaderAndRows(ExportType type)
        {
            // WorkbookFactory detects XLS or XLSX from the bytes, so one theory covers both
            // generators.
            var sheet = WorkbookFactory.Create(new MemoryStream(ReportGeneratorProvider.GetGenerator(type).Create(Report))).GetSheetAt(0);

            var rows = Enumerable.Range(0, sheet.LastRowNum + 1)
                .Select(i => sheet.GetRow(i).Cells.Select(c => c.StringCellValue).ToArray()).ToArray();
            // Every cell, the prices included, reads back through StringCellValue, so the
            // generators write text cells rather than numbers.
            Assert.Equal(new[] { new[] { "Name", "Price" }, new[] { "Tea, \"hot\"", "2.50" }, new[] { "Cake", "4" } }, rows);
        }
    }
}
