/*
 * Tests sign-in, social token checks and client devices against a shared SetUpProgram fixture. PIN
 * sign-in yields a token, and a scope built from that token must resolve the same tenants. Social
 * verification runs against a local HttpListener that stands in for the provider endpoints, and
 * the singleton options are pointed at it. Clients are registered through IClientService, and only
 * POS terminals get terminal rows. DeviceScope sets the client key header, so terminal calls apply
 * to that client's terminal. Users and clients created here persist in the shared fixture, so each
 * test uses distinct names such as "Till 1" and "Till 2".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Xunit;
using ZaldaTix.Shared.API;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.Data.DataContexts;
using ZaldaTix.Shared.Data.Models;
using ZaldaTix.Shared.Data.Models.Enums;

namespace ZaldaTix.Tests
{
    /// <summary>Issue 10 groups 1 and 2: sign-in (PIN, token, social providers) and devices.</summary>
    [Collection("Serilog")]
    public class SignInAndDeviceTests : IClassFixture<SetUpProgram>
    {
        private readonly SetUpProgram _fx;

        public SignInAndDeviceTests(SetUpProgram fx) => _fx = fx;

        /// <summary>
        /// Resolves a required service from the scope and throws if it is not registered.
        /// </summary>
        private static T S<T>(IServiceScope s) => s.ServiceProvider.GetRequiredService<T>();

        /// <summary>
        /// The header is set on the scope's HttpContext before the scope is returned, so terminal
        /// services resolved from it treat the request as coming from that client. The caller
        /// disposes the scope.
        /// </summary>
        private IServiceScope DeviceScope(string clientKey)
        {
            var s = _fx.CreateScope();
            S<IHttpContextAccessor>(s).HttpContext.Request.Headers[ApiContext.ClientKeyHeader] = clientKey;
            return s;
        }

        [Fact]
        public async Task SignIn_ByPin_GivesATokenTheProgramAccepts()
        {
            string token;
            using (var s = _fx.CreateScope())
            {
                var auth = S<IAuthService>(s);
                // PIN 123456 belongs to the admin seeded by the fixture, and an unknown PIN yields
                // null rather than an exception.
                var user = auth.FindUserByPin("123456");
                Assert.Equal(SetUpProgram.AdminEmail, user?.Email);
                Assert.Null(auth.FindUserByPin("999999"));
                token = (await auth.ValidateAndGenerateToken(user, _fx.KeyLocationTenantID)).Token;
            }
            // The token carries the location tenant, and the company tenant resolved from it must
            // match the fixture's company tenant.
            using (var s = _fx.CreateScope(token))
            {
                Assert.Equal(_fx.KeyLocationTenantID, S<ApiContext>(s).GetLocationTenantId());
                Assert.Equal(_fx.CompanyTenantID, S<ApiContext>(s).GetCompanyTenantId());
            }
        }

        [Fact]
        public async Task SignIn_RefusesAnUnconfirmedEmail()
        {
            using var s = _fx.CreateScope();
            // The user is created without a password, and nothing confirms its e-mail, so sign-in
            // must be refused.
            var user = new ApplicationUser { UserName = "new@pos.example", Email = "new@pos.example", CompanyID = _fx.CompanyID };
            Assert.True((await S<UserManager<ApplicationUser>>(s).CreateAsync(user)).Succeeded);
            await Assert.ThrowsAsync<InvalidActionException>(() => S<IAuthService>(s).ValidateAndGenerateToken(user, _fx.KeyLocationTenantID));
        }

        /// <summary>Tokens the local providers know: the app they were issued to and whether the e-mail is verified.</summary>
        private static readonly Dictionary<string, (string App, bool Verified)> Tokens = new()
        {
            ["ok"] = ("app-1", true), ["other-app"] = ("app-2", true), ["unverified"] = ("app-1", false)
        };

        /// <summary>Answers as Facebook's Graph API and Google's OAuth2 v1 API would, for the tokens above.</summary>
        private static async Task Provider(HttpListener listener)
        {
            // Serves requests until the listener stops. Stopping makes GetContextAsync throw,
            // which ends the task awaited by the test.
            while (listener.IsListening)
            {
                HttpListenerContext c;
                try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
                // A missing token becomes an empty string, which is not in Tokens, so it gets a
                // 400.
                var token = c.Request.QueryString["access_token"] ?? "";
                object body = null;
                if (Tokens.TryGetValue(token, out var t))
                {
                    // The request path picks the response shape; any other path gives null and so
                    // a 400.
                    body = c.Request.Url.AbsolutePath switch
                    {
                        "/me" => new { id = "fb-" + token, email = token + "@fb.example", name = "Ann Lee", first_name = "Ann", last_name = "Lee" },
                        "/app" => new { id = t.App, name = "pos" },
                        "/oauth2/v1/userinfo" => new { id = "g-" + token, email = token + "@g.example", verified_email = t.Verified, name = "Ann Lee", given_name = "Ann", family_name = "Lee" },
                        "/oauth2/v1/tokeninfo" => new { issued_to = t.App, audience = t.App, scope = "email", expires_in = 3599, email = token + "@g.example", verified_email = t.Verified },
                        _ => null
                    };
                }
                // A null body always means a 400 carrying the error JSON.
                c.Response.StatusCode = body == null ? 400 : 200;
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body ?? new { error = new { message = "Invalid OAuth access token." } }));
                await c.Response.OutputStream.WriteAsync(bytes);
                c.Response.Close();
            }
        }

        [Fact]
        public async Task SocialSignIn_AcceptsOnlyTokensOfTheConfiguredApp()
        {
            // Port 0 lets the system pick a free port. The probe is stopped at once, so the
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://localhost:{port}/");
            listener.Start();
            var serving = Provider(listener);
            // The options object is the fixture's singleton, so pointing both providers at the
            // listener with app id "app-1" lasts for the rest of the fixture's lifetime.
            var config = _fx.Services.GetRequiredService<IOptions<SocialAuthConfig>>().Value;
            foreach (var app in new[] { config.Facebook, config.Google })
                (app.Url, app.AppId) = ($"http://localhost:{port}", "app-1");
            var social = _fx.Services.GetRequiredService<ISocialAuthService>();

            var fb = await social.VerifyFacebookTokenAsync("ok");
            Assert.Equal(("fb-ok", "ok@fb.example", "Ann", "Lee"), (fb.SocialUserId, fb.Email, fb.FirstName, fb.LastName));
            // "other-app" belongs to app-2, and an unknown token gets a 400; both yield null.
            Assert.Null(await social.VerifyFacebookTokenAsync("other-app"));
            Assert.Null(await social.VerifyFacebookTokenAsync("unknown"));

            var google = await social.VerifyGoogleTokenAsync("ok");
            Assert.Equal(("g-ok", "ok@g.example", "Ann Lee"), (google.SocialUserId, google.Email, google.Name));
            Assert.Null(await social.VerifyGoogleTokenAsync("other-app"));
            // The app matches, but verified_email is false, so the Google check refuses it.
            Assert.Null(await social.VerifyGoogleTokenAsync("unverified"));
            Assert.Null(await social.VerifyGoogleTokenAsync("unknown"));
            // Stopping the listener ends the serving loop, and awaiting it surfaces any error from
            // the loop.
            listener.Stop();
            await serving;
        }

        [Fact]
        public async Task Client_KeyValidates_AndOnlyAPosTerminalGetsATerminal()
        {
            using var s = _fx.CreateScope();
            var clients = S<IClientService>(s);
            var till = await clients.RegisterNewClient("Till 1", ClientType.POSTerminal);
            var monitor = await clients.RegisterNewClient("Kitchen 1", ClientType.KitchenMonitor);
            // The key is still valid with surrounding whitespace and a newline. An unknown key or
            // null is simply invalid and does not throw.
            Assert.True(clients.ValidateClientToken(" " + till + "\n"));
            Assert.True(clients.ValidateClientToken(monitor));
            Assert.False(clients.ValidateClientToken("unknown"));
            Assert.False(clients.ValidateClientToken(null));
            // Only the POSTerminal client produces a terminal row; the kitchen monitor does not.
            var names = (await S<IPosTerminalService>(s).GetAllTerminals()).Select(t => t.ClientName).ToList();
            Assert.Contains("Till 1", names);
            Assert.DoesNotContain("Kitchen 1", names);
        }

        [Fact]
        public async Task Terminal_IsFoundByItsClientKey_KeepsTheUpdatedMenus_AndIsDeleted()
        {
            string key;
            Guid id, admin;
            List<Guid> menus;
            using (var s = _fx.CreateScope())
            {
                key = await S<IClientService>(s).RegisterNewClient("Till 2", ClientType.POSTerminal);
                id = (await S<IPosTerminalService>(s).GetAllTerminals()).Single(t => t.ClientName == "Till 2").PosTerminalID;
                // At least three menus must be seeded, or the count assertion fails.
                menus = S<DefaultDbContext>(s).Menus.Select(m => m.MenuID).Take(3).ToList();
                admin = (await S<UserManager<ApplicationUser>>(s).FindByEmailAsync(SetUpProgram.AdminEmail)).Id;
                Assert.Equal(3, menus.Count);
            }
            // Two updates: first menus 0 and 1, then menus 1 and 2, each with menus[1] as default.
            // After the second update only menus 1 and 2 remain, so the menu set is replaced
            // rather than merged.
            foreach (var chosen in new[] { menus.Take(2), menus.Skip(1) })
                using (var s = DeviceScope(key))
                {
                    // The contract is loaded with the terminal's current state, and only menus,
                    // default menu and serial number are overwritten.
                    var update = await S<IPosTerminalService>(s).GetUpdateTerminalContract(id);
                    (update.MenuIds, update.DefaultMenuID, update.SerialNo) = (chosen.ToList(), menus[1], "SN-2");
                    await S<IPosTerminalService>(s).UpdateTerminal(id, update);
                }
            using (var s = DeviceScope(key))
            {
                var terminals = S<IPosTerminalService>(s);
                var current = await terminals.GetCurrentTerminalMenus();
                Assert.Equal(menus[1], current.DefaultMenuId);
                Assert.Equal(menus.Skip(1).OrderBy(m => m), current.MenuIds.OrderBy(m => m));
                // An unknown terminal id is refused with ModelInvalidException.
                await Assert.ThrowsAsync<ModelInvalidException>(() => terminals.GetUpdateTerminalContract(Guid.NewGuid()));
                await terminals.UpdateLastAccess(admin);
                var terminal = (await terminals.GetAllTerminals()).Single(t => t.PosTerminalID == id);
                // The admin's user name equals the admin e-mail, and the terminal keeps two menus
                // after the second update.
                Assert.Equal(("SN-2", SetUpProgram.AdminEmail, 2), (terminal.SerialNo, terminal.LastActiveUserUserName, terminal.TerminalMenus.Length));
                await terminals.DeleteManyTerminals(new[] { id });
            }
            using (var s = DeviceScope(key))
            {
                Assert.DoesNotContain((await S<IPosTerminalService>(s).GetAllTerminals()), t => t.PosTerminalID == id);
                // After deletion, the same client key yields an empty menu list instead of an
                // error.
                Assert.Empty((await S<IPosTerminalService>(s).GetCurrentTerminalMenus()).MenuIds);
            }
        }
    }
}
