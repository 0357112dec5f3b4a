/*
 * Binds the messaging configuration section to StanConfiguration and registers StanMessageService
 * as the one IMessageService for the container.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using ZaldaTix.MessagingQueue;

namespace ZaldaTix.MessageQueue
{
    public static class ServiceRegister
    {

        /// <summary>
        /// Register Messaging Services.
        /// </summary>
        /// <param name="services">Service collection</param>
        /// <param name="configSection">Messaging configuration section</param>
        public static void RegisterMessaging(this IServiceCollection services, IConfigurationSection configSection)
        {
            services.Configure<StanConfiguration>(configSection);
            // As a singleton, one connection and its subscriptions are shared by every consumer.
            services.AddSingleton<IMessageService, StanMessageService>();
        }
    }
}
