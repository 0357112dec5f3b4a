/*
 * Registers the shared API's services, providers and option bindings in the dependency-injection
 * container as one extension method that a host calls at startup. Most business services are
 * scoped, so each request gets its own instance. Printing, kitchen monitoring, logging, social
 * sign-in, the save-change action and the version cache are singletons shared by all requests.
 * Several registrations use factory lambdas, and these run only when the service is first
 * resolved, not when it is registered. The option classes at the end are filled from configuration
 * sections bound here.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using ZaldaTix.Shared.API.Providers;
using Microsoft.AspNetCore.Http;
using ZaldaTix.Shared.API.Services;
using ZaldaTix.Shared.API.Services.Interfaces;
using ZaldaTix.Shared.API.Utils;
using ZaldaTix.Shared.Logging;
using ZaldaTix.Shared.API.Controllers;
using ZaldaTix.Shared.API.Services.Export;
using ZaldaTix.Shared.DataMessage;
using ZaldaTix.Shared.API.Services.CloudAPIInterfaces;

namespace ZaldaTix.Shared.API
{
    public static class ConfigServices
    {
        /// <summary>
        /// Registration order does not matter for dependencies between these services, because the
        /// container resolves them only when a service is requested. For example, ILogService is
        /// registered further down but is still available to the printing factory.
        /// </summary>
        public static void RegisterSharedServices(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddScoped<IUserService, UserService>();
            services.AddScoped<ICountryService, CountryService>();
            services.AddScoped<ICustomerService, CustomerService>();
            services.AddScoped<IItemService, ItemService>();
            services.AddScoped<IEmployeeService, EmployeeService>();
            services.AddScoped<IAuthService, AuthService>();
            services.AddScoped<IDebugService, DebugService>();
            services.AddScoped<IItemCategoryService, ItemCategoryService>();
            services.AddScoped<ILocationItemService, LocationItemService>();
            services.AddScoped<ILocationItemCategoryService, LocationItemCategoryService>();
            services.AddScoped<IAddressService, AddressService>();
            services.AddScoped<IVendorService, VendorService>();
            services.AddScoped<ILocationService, LocationService>();
            services.AddScoped<IUOMService, UOMService>();
            services.AddScoped<IOperationalSettingService, OperationalSettingService>();
            services.AddScoped<IAccountTypeService, AccountTypeService>();
            services.AddScoped<IAccountService, AccountService>();
            services.AddScoped<ITimeClockSettingService, TimeClockSettingService>();
            services.AddScoped<IRoleService, RoleService>();
            services.AddScoped<IPermissionService, PermissionService>();
            services.AddScoped<ITaxService, TaxService>();
            services.AddScoped<IMenuService, MenuService>();
            services.AddScoped<IIngredientService, IngredientService>();
            services.AddScoped<IVariantService, VariantService>();
            services.AddScoped<IModifierService, ModifierService>();
            services.AddScoped<IProductService, ProductService>();
            services.AddScoped<IOrderService, OrderService>();
            services.AddScoped<IClientService, ClientService>();
            services.AddScoped<ITenantIdentifierService, TenantIdentifierService>();

            // The factory builds the resolver and printer factory directly and takes only the
            // logger from the container. Since this is a singleton, that logger is resolved once
            // and kept for the application's lifetime.
            services.AddSingleton<IPrintingProvider>((provider) => new PrintingProvider(new CommandEmitterResolver(), 
                new PrinterFactory(), provider.GetRequiredService<ILogService>()));
            // As a singleton, whatever this provider receives through its constructor is captured
            // for the application's lifetime. Giving it any of the scoped services registered here
            // would tie one request's instance to every later request.
            services.AddSingleton<IKitchenMonitorProvider, KitchenMonitorProvider>();

            services.AddScoped<IComboService, ComboService>();
            services.AddScoped<ITimeClockService, TimeClockService>();
            services.AddScoped<IOrderChannelService, OrderChannelService>();


            // Wraps the static ReportGeneratorProvider.GetGenerator method group in the delegate
            // type so consumers can inject it. Each scope gets a new delegate instance, but every
            // instance points at the same static method.
            services.AddScoped<GeneratorProviderFunction>((_) => new GeneratorProviderFunction(ReportGeneratorProvider.GetGenerator));

            services.AddScoped<IExportService>((provider) => {
                // GetService is used here rather than GetRequiredService, and the cast uses as. If
                // no DefaultDbContext is registered, ExportService therefore receives null instead
                // of the resolution throwing.
                var context = provider.GetService(typeof(ZaldaTix.Shared.Data.DataContexts.DefaultDbContext)) as ZaldaTix.Shared.Data.DataContexts.DefaultDbContext;
                return new ExportService(context);
            });

            services.AddScoped<ITaxCalculation, TaxCalculation>();
            services.AddScoped<IServiceChargeMutator, ServiceChargeMutator>();
            services.AddScoped<IStandardRounding, StandardRounding>();
            services.AddScoped<IOrderValidator, OrderValidator>();
            services.AddScoped<IOrderProcessingDataSource, OrderProcessingDataSource>();
            services.AddScoped<IOrderCalculation, OrderCalculation>();
            services.AddScoped<IOrderNumberGenerator, OrderNumberGenerator>();
            services.AddScoped<IRequestIdentifierService, RequestIdentifierService>();
            services.AddScoped<IPrinterService, PrinterService>();
            services.AddScoped<ILocationSetupService, LocationSetupService>();
            services.AddScoped<ILocationTimeService, LocationTimeService>();
            services.AddScoped<ILocationOrderFulfillmentService, LocationOrderFulfillmentService>();
            services.AddScoped<ICompanyService, CompanyService>();
            services.AddScoped<IOrderFulfillmentTypeService, OrderFulfillmentTypeService>();
            services.AddScoped<IDiscountService, DiscountService>();
            services.AddScoped<IPaymentService, PaymentService>();
            services.AddScoped<IReceiptService, ReceiptService>();
            services.AddScoped<IVoidCompReasonService, VoidCompReasonService>();
            services.AddScoped<IServiceChargeSettingService, ServiceChargeSettingService>();
            services.AddScoped<IPosTerminalService, PosTerminalService>();

            services.AddScoped<IImageProcessor, ImageProcessor>();
            services.AddSingleton<ILogService, LogService>();
            // The delegate runs when SocialAuthConfig options are first built, and it reads
            // configuration at that point. A missing appId or appSecret becomes null, while a
            // missing url falls back to the public endpoint.
            services.Configure<SocialAuthConfig>((config) =>
            {
                // The colon path addresses nested configuration. For example, the JSON
                // {"socialAuthConfig":{"facebook":{"appId":"x"}}} yields AppId "x".
                var facebookConfig = configuration.GetSection("socialAuthConfig:facebook");
                config.Facebook = new SocialApp
                {
                    AppId = facebookConfig.GetValue<string>("appId"),
                    AppSecret = facebookConfig.GetValue<string>("appSecret"),
                    Url = facebookConfig.GetValue<string>("url") ?? "https://graph.facebook.com",
                };

                var googleConfig = configuration.GetSection("socialAuthConfig:google");
                config.Google = new SocialApp
                {
                    AppId = googleConfig.GetValue<string>("appId"),
                    AppSecret = googleConfig.GetValue<string>("appSecret"),
                    Url = googleConfig.GetValue<string>("url") ?? "https://www.googleapis.com",
                };
            });
            services.AddSingleton<ISocialAuthService, SocialAuthService>();
            // Configure is chained on the returned collection and binds the "email" section to
            // EmailSenderOptions. A new EmailSender is created on every resolution.
            services.AddTransient<IEmailSender, EmailSender>()
                .Configure<EmailSenderOptions>(configuration.GetSection("email"));

            // Section keys bind to property names case-insensitively, so "key" and "issuer" in the
            // "jwt" section fill the lowercase properties.
            services.Configure<JwtOptions>(configuration.GetSection("jwt"));
            services.Configure<EnvironmentOptions>(configuration.GetSection("environment"));

            services.AddScoped<IPermissionModule, PermissionModule>();
            services.AddSingleton<ZaldaTix.Shared.DataMessage.IDBSaveChangeAction, DBSaveChangeAction>();
            services.AddSingleton<IVersionCache, VersionCache>();
            services.AddTransient<IBackgroundTaskHandler, BackgroundTaskHandler>();
            // The URL is read from configuration each time the transient factory runs. If
            // "CloudApi:URL" is absent, Value is null and null is passed to the constructor.
            services.AddTransient<ICloudAPIServiceFactory>((_) => 
            {
                return new Services.CloudAPIs.CloudAPIServiceFactory(configuration.GetSection("CloudApi:URL").Value);
            });
        }
    }

    /// <summary>
    /// Target is bound from the "environment" section by enum name, such as "CLOUD". When the key
    /// is absent, it stays at the default value 0, which is LOCAL.
    /// </summary>
    public class EnvironmentOptions
    {
        public EnvironmentTarget Target { get; set; }

        public enum EnvironmentTarget
        {
            LOCAL,
            CLOUD
        }
    }
    
    public class JwtOptions
    {
        public string key { get; set; }
        public string issuer { get; set; }
        /// <summary>
        /// The nullable type distinguishes a missing setting (null) from an explicit false.
        /// </summary>
        public bool? MultiTenant { get; set; }
    }

}
