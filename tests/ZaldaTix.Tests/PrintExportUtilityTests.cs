/*
 * Drives printers, export, the version cache, email, the cloud API client and the debug service
 * end to end through the fixture's scopes. Real loopback sockets stand in for a receipt printer,
 * an SMTP server and the cloud API. Each test opens a scope, usually with a login token, resolves
 * services through S, and checks what arrives on the wire or in the database. Printer tests first
 * call Till so the scope's request carries a registered device key; without it no terminal is
 * marked as the current one. Tests that write to the fixture's IConfiguration change it for every
 * scope created afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NPOI.SS.UserModel;
using Xunit;
using ZaldaTix.CloudAPI.Client.Model;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Providers;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.Services.CloudAPIInterfaces;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.API.Utils;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Tests
{
    /// <summary>Issue 10 groups 10 to 12: printers and a printed receipt, export, utilities.</summary>
    [Collection("Serilog")]
    public class PrintExportUtilityTests : IClassFixture<SetUpProgram>
    {
        /// <summary>
        /// One fixture instance is shared by every test in the class, so data created by one test
        /// is still there for the others.
        /// </summary>
        private readonly SetUpProgram _fx;

        public PrintExportUtilityTests(SetUpProgram fx) => _fx = fx;

        /// <summary>
        /// Resolves a required service from the given scope, so scoped services such as the
        /// DbContext are the same instance throughout one test scope, and an unregistered service
        /// fails at once.
        /// </summary>
        private static T S<T>(IServiceScope s) => s.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// Binding to port 0 lets the OS pick an unused port. The listener is stopped straight away
        /// so the number can be handed to HttpListener, which takes a URL prefix rather than an
        /// open socket.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Registers a till whose device key the scope's requests carry.</summary>
        private static async Task Till(IServiceScope s)
        {
            // A GUID suffix gives each call a uniquely named terminal, so repeated calls on the
            // shared database never reuse a till.
            var key = await S<IClientService>(s).RegisterNewClient("Till " + Guid.NewGuid().ToString("N"), ClientType.POSTerminal);
            // The key is written onto this scope's own HttpContext, so services resolved from this
            // scope treat this till as the current terminal.
            S<IHttpContextAccessor>(s).HttpContext.Request.Headers[ApiContext.ClientKeyHeader] = key;
        }

        /// <summary>
        /// Adds a sellable, active item together with a LocationItem price and saves both in one
        /// call. It takes the first UOM row, so at least one unit must be seeded or First throws.
        /// </summary>
        private static async Task<Item> NewItem(DefaultDbContext db, string name, decimal price)
        {
            var item = new Item { Name = name, UOMID = db.UOM.First().UOMID, IsSellable = true, IsActive = true };
            db.AddRange(item, new LocationItem { ItemID = item.ItemID, Price = price });
            await db.SaveChangesAsync();
            return item;
        }

        [Fact]
        public async Task Printer_AsTerminalDefault_PrintsAPaidReceiptToTheListener()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            await Till(s);
            // The listener is bound before the printer is created, so its OS-assigned port can be
            // stored as the printer's port string.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var printers = S<IPrinterService>(s);
            var id = await printers.Create(new PrinterContract { PrinterID = Guid.NewGuid(), Name = "Counter", IP = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString() });
            var till = (await printers.GetAllTerminalPrinter()).Single(t => t.IsCurrentTerminal);
            // Until a default printer is saved for the terminal, there is no printing context.
            Assert.Null(await printers.GetCurrentPrintingContext());
            till.DefaultPrinterID = id;
            await printers.UpsertTerminalPrinter(new List<PosTerminalPrinterContract> { till });
            Assert.True(await printers.HasAvailableDefaultPrinter());

            // Quantity 2 at 8.50 gives the 17.00 line total checked below, and 17 is tendered
            // against it.
            var item = await NewItem(S<DefaultDbContext>(s), "Green Curry", 8.5m);
            var order = new OrderContract { OrderFulfillmentTypeID = 1, SkipValidation = true, Discounts = new List<OrderDiscountModel>(),
                OrderLines = new List<OrderLineContract> { new OrderLineContract { ItemID = item.ItemID, OrderQuantity = 2, Discounts = new List<OrderDiscountModel>() } } };
            // ProcessOrder needs the acting user's ID, taken here from the seeded admin; the
            // second element of the returned tuple is the new order's ID.
            var (_, orderId) = await S<IOrderService>(s).ProcessOrder(order, (await S<UserManager<ApplicationUser>>(s).FindByEmailAsync(SetUpProgram.AdminEmail)).Id);
            var paid = await S<IPaymentService>(s).ProcessPayment(new ReceiptContract { OrderID = orderId.Value, payments = new List<PaymentContract> { new PaymentContract { PaymentTypeID = 1, TenderedAmount = 17m } } });
            var receipt = await S<IReceiptService>(s).GetFullReceipt(paid.ReceiptID);

            // Accepting starts before printing, so the provider's connection is picked up as soon
            // as it arrives.
            var accept = listener.AcceptTcpClientAsync();
            S<IPrintingProvider>(s).PrintReceipt(await printers.GetCurrentPrintingContext(), receipt);
            using var client = await accept;
            using var received = new MemoryStream();
            // CopyToAsync finishes only when the provider closes its end, so this step also shows
            // that the print job ends its connection.
            await client.GetStream().CopyToAsync(received);
            listener.Stop();
            var text = Encoding.ASCII.GetString(received.ToArray());
            Assert.Contains("Order No: " + receipt.Order.OrderNo + "\n", text);
            // The name column is padded to 28 characters: "Green Curry" has 11 characters, plus 17
            // spaces.
            Assert.Contains("2    Green Curry" + new string(' ', 17) + "    17.00", text);
        }

        [Fact]
        public async Task Printer_UnavailableOrUnknown_IsNoDefault()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            await Till(s);
            var printers = S<IPrinterService>(s);
            // Port 9100 is never contacted, because the printer is marked Unavailable before any
            // print is attempted.
            var id = await printers.Create(new PrinterContract { PrinterID = Guid.NewGuid(), Name = "Kitchen", IP = "127.0.0.1", Port = "9100" });
            var till = (await printers.GetAllTerminalPrinter()).Single(t => t.IsCurrentTerminal);
            till.DefaultPrinterID = id;
            await printers.UpsertTerminalPrinter(new List<PosTerminalPrinterContract> { till });
            await printers.SetStatus(id, PrinterStatus.Unavailable);
            Assert.False(await printers.HasAvailableDefaultPrinter());
            Assert.Null(await printers.GetCurrentPrintingContext());

            // A default that points at no known printer is stored as null rather than kept, as the
            // next assertion shows.
            till.DefaultPrinterID = Guid.NewGuid();
            await printers.UpsertTerminalPrinter(new List<PosTerminalPrinterContract> { till });
            Assert.Null((await printers.GetAllTerminalPrinter()).Single(t => t.IsCurrentTerminal).DefaultPrinterID);
            await printers.Delete(id);
            Assert.DoesNotContain(await printers.GetAll(), p => p.PrinterID == id);
            // An unknown printer ID gives no context rather than an exception.
            Assert.Null(await printers.GetPrintingContext(Guid.NewGuid()));
        }

        [Fact]
        public async Task Export_ReadsEntitiesPathsAndValues_IntoCsvAndExcel()
        {
            using var s = _fx.CreateScope(await _fx.TokenAsync());
            var export = S<IExportService>(s);
            var item = await NewItem(S<DefaultDbContext>(s), "Tom Yum, hot", 6m);
            Assert.Contains("Item", export.GetAvailableEntities());
            // At the default depth the paths stop before UOM.Symbol, but depth 2 includes it. The
            // lower-case "item" also shows that entity names are matched regardless of case.
            Assert.DoesNotContain("UOM.Symbol", export.GetMapablePaths("Item"));
            Assert.Contains("UOM.Symbol", export.GetMapablePaths("item", 2));

            var paths = new[] { "Name", "UOM.Symbol", "Category.Name" };
            // Each row is a dictionary keyed by path; the new item's unique name picks out its
            // row.
            var row = export.GetValues("Item", paths).Single(r => r["Name"] == item.Name);
            // The item has no category, so a path through the missing link gives an empty string,
            // not null or an exception.
            Assert.Equal("", row["Category.Name"]);
            var report = new ExportReportModel { Header = paths, Body = new List<ICollection<string>> { paths.Select(p => row[p]).ToList() } };
            var generators = S<GeneratorProviderFunction>(s);
            // The comma in the name forces CSV quoting, so the first data row starts with the
            // quoted name.
            Assert.StartsWith("Name,UOM.Symbol,Category.Name" + Environment.NewLine + "\"Tom Yum, hot\",", Encoding.UTF8.GetString(generators(ExportType.CSV).Create(report)));
            var sheet = WorkbookFactory.Create(new MemoryStream(generators(ExportType.XLSX).Create(report))).GetSheetAt(0);
            // Row 0 holds the header, so row 1, cell 1 is the UOM.Symbol of the single body row.
            Assert.Equal(row["UOM.Symbol"], sheet.GetRow(1).GetCell(1).StringCellValue);

            // An unknown entity throws NotFoundException, and a path that goes past a plain string
            // property throws ModelInvalidException.
            Assert.Throws<NotFoundException>(() => export.GetMapablePaths("Nothing"));
            Assert.Throws<ModelInvalidException>(() => export.GetValues("Item", new[] { "Name.Length" }));
        }

        [Fact]
        public async Task VersionCache_KeepsAStampPerTenantUntilRemoved()
        {
            // The cache is resolved once from the root provider, yet its stamps differ between
            // anonymous and logged-in scopes. Which stamp it returns therefore depends on the
            // scope that is open.
            var cache = _fx.Services.GetRequiredService<IVersionCache>();
            string anonymous, tenant;
            using (_fx.CreateScope())
                anonymous = cache.Get("menu");
            // The short waits before each new stamp keep the NotEqual checks from resting on two
            // stamps made in the same instant.
            await Task.Delay(5);
            using (_fx.CreateScope(await _fx.TokenAsync()))
            {
                tenant = cache.Get("menu");
                Assert.NotEqual(anonymous, tenant);
                // Reading again in the same tenant returns the stored stamp rather than making a
                // new one.
                Assert.Equal(tenant, cache.Get("menu"));
                cache.Remove("menu");
                await Task.Delay(5);
                Assert.NotEqual(tenant, cache.Get("menu"));
            }
            using (_fx.CreateScope())
                Assert.Equal(anonymous, cache.Get("menu"));
        }

        [Fact]
        public async Task EmailSender_SendsHtmlOrBothViews_ToTheSmtpListener()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var configuration = _fx.Services.GetRequiredService<IConfiguration>();
            // These settings go into the fixture's shared configuration before the scope is
            // created, so the sender resolved below points at the loopback listener.
            configuration["email:Host"] = "127.0.0.1";
            configuration["email:Port"] = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            configuration["email:From"] = "till@pos.example";
            using var s = _fx.CreateScope();
            var sender = S<IEmailSender>(s);

            // Each session starts before its send, so the accept is already pending. Awaiting the
            // same task twice returns the same transcript.
            var html = Smtp(listener);
            await sender.SendEmailAsync("guest@pos.example", "Receipt", "<b>Thanks</b>");
            Assert.Contains("RCPT TO:<guest@pos.example>", await html);
            Assert.Contains("text/html", await html);
            var both = Smtp(listener);
            // Passing a plain-text body as well turns the message into multipart/alternative with
            // a text/plain part.
            await sender.SendEmailAsync("guest@pos.example", "Receipt", "<b>Thanks</b>", "Thanks");
            Assert.Contains("multipart/alternative", await both);
            Assert.Contains("text/plain", await both);
            listener.Stop();
        }

        /// <summary>A tiny SMTP server for one session: accepts everything and returns what the client sent.</summary>
        private static async Task<string> Smtp(TcpListener listener)
        {
            // Serves exactly one connection. It greets with 220, answers each command with 250,
            // and after DATA replies 354 and records the body up to the line holding a lone dot.
            using var client = await listener.AcceptTcpClientAsync();
            using var stream = client.GetStream();
            using var reader = new StreamReader(stream, Encoding.ASCII);
            // SMTP needs CRLF line ends, and AutoFlush sends each reply at once. Without it the
            // client would wait for a greeting still sitting in the buffer.
            using var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            var session = new StringBuilder();
            await writer.WriteLineAsync("220 localhost");
            for (string line; (line = await reader.ReadLineAsync()) != null;)
            {
                session.AppendLine(line);
                if (line.StartsWith("DATA"))
                {
                    await writer.WriteLineAsync("354 go on");
                    while ((line = await reader.ReadLineAsync()) != ".")
                        session.AppendLine(line);
                }
                // When the body has ended, line holds ".", so the 250 here acknowledges the
                // message. QUIT gets 221 instead and ends the session.
                await writer.WriteLineAsync(line.StartsWith("QUIT") ? "221 bye" : "250 ok");
                if (line.StartsWith("QUIT"))
                    break;
            }
            return session.ToString();
        }

        [Fact]
        public async Task CloudApi_PostsLogAndNotification_AndPassesOnARefusal()
        {
            // HttpListener takes a URL prefix, so a free port is found first.
            var url = $"http://127.0.0.1:{FreePort()}/";
            using var http = new HttpListener();
            http.Prefixes.Add(url);
            http.Start();
            // The base URL goes into the shared configuration before the scope is built, so the
            // factory's clients target this listener.
            _fx.Services.GetRequiredService<IConfiguration>()["CloudApi:URL"] = url;
            using var s = _fx.CreateScope();
            var factory = S<ICloudAPIServiceFactory>(s);

            var paths = new List<string>();
            // Serves one request: it records the method and path, sets the given status, and
            // closes the response so the client's call can complete.
            async Task Reply(int status)
            {
                var context = await http.GetContextAsync();
                paths.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                context.Response.StatusCode = status;
                context.Response.Close();
            }
            // The reply has to be waiting for the request, so the reply and the call are started
            // before either is awaited.
            await Task.WhenAll(Reply(200), factory.LogAPIService.WriteLogAsync(new ApplicationLogContract()));
            await Task.WhenAll(Reply(200), factory.NotificationAPIService.SendCustomerNotificationAsync(new NotificationModel()));
            Assert.Equal(new[] { "POST /api/Log/WriteLog", "POST /api/Notification/SendCustomerNotification" }, paths);

            // A 500 answer comes out of the log client as HttpRequestException rather than being
            // swallowed.
            var refused = Reply(500);
            await Assert.ThrowsAsync<HttpRequestException>(() => factory.LogAPIService.WriteLogAsync(new ApplicationLogContract()));
            await refused;
        }

        [Fact]
        public void DebugService_KeepsResponsesPerScope()
        {
            using (var s = _fx.CreateScope())
            {
                // Both resolutions within this scope give the same service. Registering under the
                // same key a second time replaces the first value, so 2 is kept.
                var debug = S<IDebugService>(s);
                debug.RegisterResponse("total", 1m);
                debug.RegisterResponse("total", 2m);
                Assert.Equal(2m, S<IDebugService>(s).GetRegisteredResponses["total"]);
            }
            // A new scope starts with no registered responses, so nothing carries over from the
            // earlier scope.
            using (var s = _fx.CreateScope())
                Assert.Empty(S<IDebugService>(s).GetRegisteredResponses);
        }
    }
}
