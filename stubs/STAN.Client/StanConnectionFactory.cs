// Stands in for STAN.Client's StanConnectionFactory (NATS Streaming client, not served here): opens a connection over NATS.Client.
using System;
using NATS.Client;

namespace STAN.Client
{
    public class StanConnectionFactory
    {
        /// <summary>
        /// Connects to the NATS server at options.NatsURL. There is no streaming server, so clusterID and clientID
        /// only name the connection. A failure to connect comes out as a StanConnectionException.
        /// </summary>
        public IStanConnection CreateConnection(string clusterID, string clientID, StanOptions options)
        {
            var natsOptions = ConnectionFactory.GetDefaultOptions();
            natsOptions.Url = options.NatsURL;
            natsOptions.Name = clusterID + "/" + clientID;
            var connection = new StanConnection(options);
            natsOptions.ClosedEventHandler = (sender, e) => connection.OnNatsClosed();
            try
            {
                connection.Open(new ConnectionFactory().CreateConnection(natsOptions));
            }
            catch (Exception ex)
            {
                throw new StanConnectionException(ex);
            }
            return connection;
        }
    }
}
