/*
 * Drives the user, variant and vendor endpoints through SetUpProgram's in-process test server with
 * bearer tokens, and the kitchen monitor and online order SignalR hubs over long polling. Each
 * test asks the fixture for a token, the fixture's default account when no email is passed, builds
 * a client and asserts on status codes and JSON bodies through the Ok, Get and Send helpers.
 * Direct database and service checks go through DI scopes created from the fixture. Users are made
 * through the API, so a test can later sign in as one by its email. The fixture is shared by all
 * tests in the class, so each test creates its own rows and finds them by id or name rather than
 * counting whole tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.SignalR;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Providers;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.SignalR;
using ZaldaTix.Shared.Contract.Models;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Tests
{
    /// <summary>Issue 9: the three controllers over HTTP and the two hubs over SignalR, signed in with IAuthService tokens.</summary>
    [Collection("Serilog")]
    public class HttpApiTests : IClassFixture<SetUpProgram>
    {
        /// <summary>
        /// Password given to every user NewUser creates; the password change test sends it as the
        /// current password.
        /// </summary>
        private const string Pw = "Passw0rd!";
        private readonly SetUpProgram _fx;

        public HttpApiTests(SetUpProgram fx) => _fx = fx;

        /// <summary>
        /// Resolves a required service from the given scope, so scoped services such as
        /// DefaultDbContext live only as long as that scope.
        /// </summary>
        private static T S<T>(IServiceScope s) => s.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// A new client per call; with a null email the fixture's default token is used, otherwise
        /// a token for that user, so one test can act as several users.
        /// </summary>
        private async Task<HttpClient> Client(string email = null)
        {
            var c = _fx.CreateClient();
            c.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await _fx.TokenAsync(email));
            return c;
        }

        /// <summary>
        /// Fails the test on any non-success status and puts the status and response body into the
        /// message, so a failure shows the server's reason.
        /// </summary>
        private static async Task<HttpResponseMessage> Ok(Task<HttpResponseMessage> call)
        {
            var r = await call;
            Assert.True(r.IsSuccessStatusCode, r.StatusCode + " " + await r.Content.ReadAsStringAsync());
            return r;
        }

        /// <summary>
        /// Asserts success, then reads the JSON body as T.
        /// </summary>
        private static async Task<T> Get<T>(HttpClient c, string url) => await (await Ok(c.GetAsync(url))).Content.ReadFromJsonAsync<T>();

        /// <summary>
        /// Same as Get for a request already started, such as a POST or PUT whose body is needed.
        /// </summary>
        private static async Task<T> Send<T>(Task<HttpResponseMessage> call) => await (await Ok(call)).Content.ReadFromJsonAsync<T>();

        /// <summary>
        /// User name and email are both the name plus the same domain, which is the email later
        /// tests pass to Client to sign in as that user; the new id comes back as the body.
        /// </summary>
        private static Task<Guid> NewUser(HttpClient admin, string name) =>
            Send<Guid>(admin.PostAsJsonAsync("api/user", new UpdateUserContract { UserName = name + "@pos.example", Email = name + "@pos.example", FirstName = name, Password = Pw, Active = true }));

        [Fact]
        public async Task User_CreateListGetUpdateActivateDelete()
        {
            var c = await Client();
            // The current user endpoint resolves the token to a real user with a non-empty id.
            Assert.NotEqual(Guid.Empty, (await Get<UserDataContract>(c, "api/user/current")).UserId);
            var id = await NewUser(c, "crud");
            Assert.Contains(await Get<List<UserRowModel>>(c, "api/user"), u => u.Id == id);
            await Ok(c.PutAsJsonAsync($"api/user/{id}", new UpdateUserContract { FirstName = "Renamed", Email = "crud@pos.example", Active = true }));
            Assert.Equal("Renamed", (await Get<UpdateUserContract>(c, $"api/user/{id}")).FirstName);
            // Deactivate and activate are plain GETs on the user id; the following gets read the
            // Active flag each one set.
            await Ok(c.GetAsync($"api/user/deactive/{id}"));
            Assert.False((await Get<UpdateUserContract>(c, $"api/user/{id}")).Active);
            await Ok(c.GetAsync($"api/user/active/{id}"));
            Assert.True((await Get<UpdateUserContract>(c, $"api/user/{id}")).Active);
            await Ok(c.PostAsJsonAsync("api/user/deletemany", new[] { id }));
            Assert.DoesNotContain(await Get<List<UserRowModel>>(c, "api/user"), u => u.Id == id);
        }

        [Fact]
        public async Task User_RolesAndPermissions_PerScope()
        {
            var c = await Client();
            var id = await NewUser(c, "scoped");
            List<Guid> roles;
            int action;
            using (var s = _fx.CreateScope())
            {
                // Takes the first two roles in the database, so the seed data must hold at least
                // two.
                roles = S<DefaultDbContext>(s).ApplicationRoles.Select(r => r.Id).ToList();
                action = S<DefaultDbContext>(s).ModuleActions.First(a => a.Code == "SALES|SALE").ModuleActionID;
            }
            // The same steps run for company and then location scope; setting one role and reading
            // it back must give exactly that role.
            foreach (var (scope, role) in new[] { ("company", roles[0]), ("location", roles[1]) })
            {
                await Ok(c.PostAsJsonAsync($"api/user/role/{scope}/{id}", new[] { role }));
                Assert.Equal(new[] { role }, await Get<List<Guid>>(c, $"api/user/role/{scope}/{id}"));
                // Denies SALES|SALE for the user in this scope and reads back False for that
                // action.
                await Ok(c.PostAsJsonAsync($"api/user/permission/{scope}/{id}", new[] { new UpdatePermissionContract { ModuleActionId = action, IsAllow = IsAllow.False } }));
                Assert.Equal(IsAllow.False, (await Get<List<UpdatePermissionContract>>(c, $"api/user/permission/{scope}/{id}")).Single(p => p.ModuleActionId == action).IsAllow);
            }
            // An id of no user changes nothing.
            var missing = Guid.NewGuid();
            // An empty permission list, a role and a deactivation for the unknown id each still
            // answer with success.
            await Ok(c.PostAsJsonAsync($"api/user/permission/location/{missing}", new UpdatePermissionContract[0]));
            await Ok(c.PostAsJsonAsync($"api/user/role/location/{missing}", new[] { roles[1] }));
            await Ok(c.GetAsync($"api/user/deactive/{missing}"));
        }

        [Fact]
        public async Task User_PreferencePinAndPassword()
        {
            var c = await Client();
            var id = await NewUser(c, "pin");
            // The preference is stored for the caller, so the current user endpoint returns the
            // new theme.
            await Ok(c.PostAsJsonAsync("api/user/preference", new UserPreferenceContract { Language = "fr", Theme = "dark" }));
            Assert.Equal("dark", (await Get<UserDataContract>(c, "api/user/current")).UserPreference.Theme);
            var other = await NewUser(c, "pin2");
            // A four-digit PIN is refused with 400 while the six-digit PINs below are accepted.
            Assert.Equal(HttpStatusCode.BadRequest, (await c.PutAsJsonAsync("api/user/updatepin", new UpdateUserPINContract { UserId = id, NewPIN = "7777" })).StatusCode);
            await Ok(c.PutAsJsonAsync("api/user/updatepin", new UpdateUserPINContract { UserId = id, NewPIN = "777777" }));
            await Ok(c.PutAsJsonAsync("api/user/updatepin", new UpdateUserPINContract { UserId = other, NewPIN = "888888" }));
            using (var s = _fx.CreateScope())
                Assert.Equal((id, other), (S<IAuthService>(s).FindUserByPin("777777").Id, S<IAuthService>(s).FindUserByPin("888888").Id));
            Assert.True(await Get<bool>(c, $"api/user/pinstatus?userId={id}"));
            // Removing the PIN turns pinstatus from true to false.
            await Ok(c.DeleteAsync($"api/user/removepin?userId={id}"));
            Assert.False(await Get<bool>(c, $"api/user/pinstatus?userId={id}"));
            // The user changes its own password while signed in as itself, and UserManager then
            // confirms the new password.
            await Ok((await Client("pin@pos.example")).PutAsJsonAsync("api/user/changepassword", new ChangePasswordModel { currentPassword = Pw, newPassword = "Chang3d!" }));
            using var scope = _fx.CreateScope();
            var users = S<UserManager<ApplicationUser>>(scope);
            Assert.True(await users.CheckPasswordAsync(await users.FindByIdAsync(id.ToString()), "Chang3d!"));
        }

        [Fact]
        public async Task Permissions_LetAPermittedUserThroughAndRefuseAnotherWith403()
        {
            var admin = await Client();
            // The lead is a fresh user, and the requests below target its own id, so the 403s show
            // it may not change even its own record before the grant.
            var id = await NewUser(admin, "lead");
            int manageLocation;
            using (var s = _fx.CreateScope())
                manageLocation = S<DefaultDbContext>(s).ModuleActions.First(a => a.Code == "SYSTEM_SETUP|MANAGE_LOCATION_ROLE").ModuleActionID;
            var lead = await Client("lead@pos.example");
            // Without the permission, update, deactivate, PIN change and PIN removal are all
            // refused with 403.
            Assert.Equal(HttpStatusCode.Forbidden, (await lead.PutAsJsonAsync($"api/user/{id}", new UpdateUserContract { FirstName = "x", Active = true })).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await lead.GetAsync($"api/user/deactive/{id}")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await lead.PutAsJsonAsync("api/user/updatepin", new UpdateUserPINContract { UserId = id, NewPIN = "424242" })).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await lead.DeleteAsync($"api/user/removepin?userId={id}")).StatusCode);
            // The admin grants the location-role management action in location scope only.
            await Ok(admin.PostAsJsonAsync($"api/user/permission/location/{id}", new[] { new UpdatePermissionContract { ModuleActionId = manageLocation, IsAllow = IsAllow.True } }));
            await Ok(lead.PutAsJsonAsync($"api/user/{id}", new UpdateUserContract { FirstName = "x", Email = "lead@pos.example", Active = true }));
            await Ok(lead.PostAsJsonAsync($"api/user/role/location/{id}", new Guid[0]));
            // The grant covers location roles but not company roles, so the company scope still
            // gives 403.
            Assert.Equal(HttpStatusCode.Forbidden, (await lead.PostAsJsonAsync($"api/user/role/company/{id}", new Guid[0])).StatusCode);
        }

        [Fact]
        public async Task MissingId_Gives404_AndAMissingVariantGroupAValidationError()
        {
            var c = await Client();
            // A missing vendor gives 404, a missing variant group 400 as a validation error, and
            // an update of a missing user 404.
            Assert.Equal(HttpStatusCode.NotFound, (await c.GetAsync($"api/vendor/{Guid.NewGuid()}")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await c.GetAsync($"api/variant/{Guid.NewGuid()}")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await c.PutAsJsonAsync($"api/user/{Guid.NewGuid()}", new UpdateUserContract())).StatusCode);
        }

        [Fact]
        public void ContractValidator_RefusesATaskOfAnActionResultOrOfAListOfModels()
        {
            // Reaches the private static IsFreindlyType through reflection: a task of an action
            // result and a task of an entity list are refused, a task of a contract list is
            // accepted.
            var friendly = typeof(ContractValidator).GetMethod("IsFreindlyType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Assert.Equal(new object[] { false, false, true }, new[] { typeof(Task<Microsoft.AspNetCore.Mvc.IActionResult>), typeof(Task<List<Vendor>>), typeof(Task<List<VendorContract>>) }.Select(t => friendly.Invoke(null, new object[] { t })));
        }

        /// <summary>
        /// Builds a group with options in the given order and no ids, as a client would send for a
        /// new group.
        /// </summary>
        private static VariantGroupContract Variant(string name, params string[] options) =>
            new VariantGroupContract { Name = name, VariantOptions = options.Select(o => new VariantOptionContract { Name = o }).ToList() };

        [Fact]
        public async Task Variant_CreateListPosOptionGetUpdateDelete()
        {
            var c = await Client();
            var made = await Send<VariantGroupContract>(c.PostAsJsonAsync("api/variant", Variant("Cup", "S", "M")));
            var id = made.VariantGroupID;
            // Sorted before comparing because the order of the returned options is not fixed.
            Assert.Equal(new[] { "M", "S" }, made.VariantOptions.Select(o => o.Name).OrderBy(n => n));
            Assert.Contains(await Get<List<VariantGroupContract>>(c, "api/variant"), g => g.VariantGroupID == id);
            // The POS endpoint returns its own shape, POSVariantGroup, with both options under the
            // new group.
            Assert.Equal(2, (await Get<List<POSVariantGroup>>(c, "api/variant/pos")).Single(g => g.VariantGroupId == id).VariantOptions.Count);
            Assert.Equal(2, (await Get<List<VariantOptionContract>>(c, "api/variant/option")).Count(o => o.VariantGroupID == id));
            // An option without an id is added to the group as returned, and the update answers
            // with all three.
            made.VariantOptions.Add(new VariantOptionContract { Name = "L" });
            Assert.Equal(3, (await Send<VariantGroupContract>(c.PutAsJsonAsync($"api/variant/{id}", made))).VariantOptions.Count);
            // A fresh get lists the added option last, at index 2.
            Assert.Equal("L", (await Get<VariantGroupContract>(c, $"api/variant/{id}")).VariantOptions[2].Name);
            // One group goes through the single delete and a second through deletemany; neither id
            // may be listed afterwards.
            await Ok(c.DeleteAsync($"api/variant/{id}"));
            var other = await Send<VariantGroupContract>(c.PostAsJsonAsync("api/variant", Variant("Lid", "Flat", "Dome")));
            await Ok(c.PostAsJsonAsync("api/variant/deletemany", new[] { other.VariantGroupID }));
            Assert.DoesNotContain(await Get<List<VariantGroupContract>>(c, "api/variant"), g => g.VariantGroupID == id || g.VariantGroupID == other.VariantGroupID);
        }

        [Fact]
        public async Task Vendor_CreateListGetSearchUpdateDelete()
        {
            var c = await Client();
            int country;
            // Any seeded country will do; the address only needs a valid country id.
            using (var s = _fx.CreateScope())
                country = S<DefaultDbContext>(s).Countries.First().CountryID;
            // Builds a one-address list with the given first line and the shared postal code and
            // country.
            List<VendorAddressContract> At(string line) => new() { new VendorAddressContract { Address = new AddressContract { AddressLine1 = line, PostalCode = "75001", CountryID = country } } };
            await Ok(c.PostAsJsonAsync("api/vendor", new VendorContract { Name = "Acme Flour", Email = "acme@pos.example", VendorAddresses = At("1 Mill Road") }));
            var v = (await Get<List<VendorContract>>(c, "api/vendor")).Single(x => x.Name == "Acme Flour");
            // This client has no bearer token, so the single vendor get answers without one.
            Assert.Equal("acme@pos.example", (await Get<VendorContract>(_fx.CreateClient(), $"api/vendor/{v.VendorID}")).Email);
            // Search ignores case: FLOUR finds the vendor named with Flour, and the count with
            // lowercase flour gives 1.
            Assert.Equal(v.VendorID, (await Get<List<VendorContract>>(c, "api/vendor/search?SearchTerm=FLOUR")).Single().VendorID);
            Assert.Equal(1, await Get<int>(c, "api/vendor/searchcount?searchTerm=flour"));
            v = await Get<VendorContract>(c, $"api/vendor/{v.VendorID}");
            v.Name = "Acme Mill";
            // Adds a second address to the vendor as fetched, so the update carries one existing
            // and one new address.
            v.VendorAddresses.AddRange(At("2 Mill Road"));
            await Ok(c.PutAsJsonAsync($"api/vendor/{v.VendorID}", v));
            var mill = await Get<VendorContract>(c, $"api/vendor/{v.VendorID}");
            // Two distinct address ids show the new address got its own id alongside the kept one.
            Assert.Equal(("Acme Mill", 2), (mill.Name, mill.VendorAddresses.Select(a => a.AddressID).Distinct().Count()));
            await Ok(c.PostAsJsonAsync("api/vendor", new VendorContract { Name = "Acme Salt", VendorAddresses = At("3 Salt Road") }));
            var salt = (await Get<List<VendorContract>>(c, "api/vendor")).Single(x => x.Name == "Acme Salt");
            // The second vendor's address id is none of the first vendor's, so addresses are not
            // shared between vendors.
            Assert.DoesNotContain((await Get<VendorContract>(c, $"api/vendor/{salt.VendorID}")).VendorAddresses.Single().AddressID, mill.VendorAddresses.Select(a => a.AddressID));
            await Ok(c.DeleteAsync($"api/vendor/{v.VendorID}"));
            await Ok(c.PostAsJsonAsync("api/vendor/deletemany", new[] { salt.VendorID }));
            // After both deletions no vendor matching acme is counted any more.
            Assert.Equal(0, await Get<int>(c, "api/vendor/searchcount?searchTerm=acme"));
        }

        /// <summary>
        /// Connects through the test server's own handler rather than a network socket, using long
        /// polling, which runs over plain HTTP requests; the token comes from AccessTokenProvider
        /// and the client key header is set only when a key is given.
        /// </summary>
        private HubConnection Hub(string path, string token, string clientKey = null) =>
            new HubConnectionBuilder().WithUrl(new Uri(_fx.Server.BaseAddress, path), o =>
            {
                o.HttpMessageHandlerFactory = _ => _fx.Server.CreateHandler();
                o.Transports = HttpTransportType.LongPolling;
                o.AccessTokenProvider = () => Task.FromResult(token);
                if (clientKey != null)
                    o.Headers[ApiContext.ClientKeyHeader] = clientKey;
            }).Build();

        [Fact]
        public async Task KitchenMonitorHub_AcquiresAndReleasesAMonitor()
        {
            string key;
            Guid monitorId;
            using (var s = _fx.CreateScope())
            {
                // Registers a kitchen monitor client, whose returned key identifies the hub
                // connection and is used to look up the monitor id.
                key = await S<IClientService>(s).RegisterNewClient("Grill", ClientType.KitchenMonitor);
                monitorId = S<DefaultDbContext>(s).Clients.Single(m => m.TokenKey == key).ClientID;
            }
            // The assertions read the same provider instance the hub updates, resolved from the
            // root services.
            var provider = _fx.Services.GetRequiredService<IKitchenMonitorProvider>();
            await using var hub = Hub("hubs/kitchenmonitor", await _fx.TokenAsync(), key);
            var got = new List<string>();
            // The callback runs on the connection's thread while the test reads the list, so both
            // sides lock it.
            hub.On<KitchenOrder>("ReceiveOrder", o => { lock (got) got.Add(o.OrderNo); });
            await hub.StartAsync();
            // Orders placed while no monitor is connected all reach the first monitor that connects.
            provider.NotifyOrder(new Order { OrderNo = "K1", OrderLines = new List<OrderLine>() });
            provider.NotifyOrder(new Order { OrderNo = "K2", OrderLines = new List<OrderLine>() });
            // Acquiring the monitor delivers the two queued orders in the order they were placed.
            await hub.InvokeAsync("AqquireMonitor", monitorId);
            // Polls for up to 50 times 100 ms, five seconds, until both orders arrive.
            for (var i = 0; i < 50 && got.Count < 2; i++)
                await Task.Delay(100);
            Assert.Equal(new[] { "K1", "K2" }, got);
            // The acquiring connection counts as one active client, and releasing brings the count
            // back to 0.
            Assert.Equal(1, (await provider.GetAvailableMonitors()).Single(m => m.Id == monitorId).ActiveClientNumber);
            await hub.InvokeAsync("ReleaseMonitor");
            Assert.Equal(0, (await provider.GetAvailableMonitors()).Single(m => m.Id == monitorId).ActiveClientNumber);
            // Acquiring an unknown monitor id surfaces to the caller as a HubException.
            await Assert.ThrowsAsync<HubException>(() => hub.InvokeAsync("AqquireMonitor", Guid.NewGuid()));
            // The provider is shared: connections acquired at once are all counted, and all gone once released at once.
            var connections = Enumerable.Range(0, 1000).Select(i => "c" + i).ToList();
            for (var round = 0; round < 3; round++)
            {
                foreach (var chunk in connections.Chunk(20))
                    await Task.WhenAll(chunk.Select(c => Task.Run(() => provider.TryAqquireMonitor(monitorId, c))));
                Assert.Equal(1000, (await provider.GetAvailableMonitors()).Single(m => m.Id == monitorId).ActiveClientNumber);
                Parallel.ForEach(connections, provider.ReleaseMonitor);
                Assert.Equal(0, (await provider.GetAvailableMonitors()).Single(m => m.Id == monitorId).ActiveClientNumber);
            }
        }

        [Fact]
        public async Task OnlineOrderHub_GroupsTheConnectionByItsLocationTenant()
        {
            // No client key is sent here; only the token's tenant decides the group.
            await using var hub = Hub("hubs/onlineorder", await _fx.TokenAsync());
            var got = new TaskCompletionSource<string>();
            hub.On<string>("OnlineOrderArrived", o => got.TrySetResult(o));
            await hub.StartAsync();
            var context = _fx.Services.GetRequiredService<IHubContext<OnlineOrderHub>>();
            // The group is joined in OnConnectedAsync, which may end after StartAsync returns.
            for (var i = 0; i < 50 && !got.Task.IsCompleted; i++)
            {
                // Each round sends to a random group and to the connection's location tenant
                // group; the first message received must be mine, never other.
                await context.Clients.Group(Guid.NewGuid().ToString()).SendAsync("OnlineOrderArrived", "other");
                await context.Clients.Group(_fx.KeyLocationTenantID.ToString()).SendAsync("OnlineOrderArrived", "mine");
                // Waits up to 200 ms per round for the message, at most 50 rounds.
                await Task.WhenAny(got.Task, Task.Delay(200));
            }
            Assert.Equal("mine", await got.Task);
        }
    }
}
