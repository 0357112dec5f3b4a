/*
 * Implements the messaging contract over a NATS Streaming connection, using UTF-8 JSON as the
 * message format. The constructor tries one connection and then starts a retry timer whose ticks
 * call Connect until a connected state stops it. The lost-connection handler and failed publishes
 * restart that timer. Connect runs under a static lock, rebuilds the connection when needed and
 * raises OnConnectionRestored after a recovered loss. Subscriptions are kept in a dictionary keyed
 * by subject, so subscribing again to a subject replaces the earlier subscription.
 */
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using STAN.Client;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace ZaldaTix.MessagingQueue
{
    public class StanMessageService : IMessageService
    {
        /// <summary>
        /// Static, so Connect calls from timer ticks and the lost-connection handler are serialized
        /// across all instances in the process.
        /// </summary>
        private static readonly Object __reconnectLock = new Object();
        private readonly StanConnectionFactory _connectionFactory;
        private IStanConnection _connection;
        private readonly string _natsServerURL;
        private readonly string _durableName;
        private readonly string _clusterID;
        private readonly string _clientID;
        /// <summary>
        /// Derived from the client ID, so client "a" gives "a-group"; every subscription joins it,
        /// and clients sharing the group split deliveries between them.
        /// </summary>
        private readonly string _queueGroupName;
        /// <summary>
        /// Set by the lost-connection handler and cleared only when Connect succeeds; while it is
        /// set, IsConnected is false and Connect rebuilds the connection.
        /// </summary>
        private bool _isStanConnectionLost;
        private readonly System.Timers.Timer _retryToConnectTimer;

        private readonly IDictionary<string, IStanSubscription> _subscriptions;
        public event Action OnConnectionLost;
        public event Action OnConnectionRestored;

        public bool IsConnected => _connection?.NATSConnection != null
                && _connection.NATSConnection.State == NATS.Client.ConnState.CONNECTED
                && !_isStanConnectionLost;

        public StanMessageService(IOptions<StanConfiguration> stanOptions)
        {
            _connectionFactory = new StanConnectionFactory();
            _natsServerURL = stanOptions.Value.NatsServerURL;
            _durableName = stanOptions.Value.DurableName;
            _clusterID = stanOptions.Value.ClusterID;
            _clientID = stanOptions.Value.ClientID;
            var retryInMillisecond = stanOptions.Value.ReconnectInMillisecond;
            _queueGroupName = _clientID + "-group";
            _subscriptions = new Dictionary<string, IStanSubscription>();

            // Elapsed fires repeatedly on a thread-pool thread until Connect stops the timer; a
            // zero or negative ReconnectInMillisecond makes this constructor throw.
            _retryToConnectTimer = new System.Timers.Timer(retryInMillisecond);            
            _retryToConnectTimer.Elapsed += (sender, e) => {    
                try
                {
                    // A StanConnectionException just waits for the next tick.
                    Connect();
                } 
                catch(StanConnectionException)
                {

                }                
            };
            
            Console.WriteLine("Connecting STAN at " + _natsServerURL + "... with id: " + _clientID);
            try
            {
                Connect();
                
                // Started even after a successful connect; the first tick then sees a connected
                // state and stops the timer.
                TryToReconnect();
            }
            catch(Exception)
            {
                // Leaves the service constructed but disconnected, with retries pending.
                TryToReconnect();
            }
        }

        private bool Connect()
        {
            lock (__reconnectLock)
            {
                // A new connection is built when none exists, its NATS connection is gone or its
                // streaming session was lost; otherwise the current one is reused.
                if (_connection == null
                    || _connection.NATSConnection == null
                    || _isStanConnectionLost)
                {
                    var opts = StanOptions.GetDefaultOptions();
                    opts.NatsURL = _natsServerURL;
                    // Marks the loss, notifies listeners and restarts retries; the next successful
                    // Connect clears the flag and raises OnConnectionRestored.
                    opts.ConnectionLostEventHandler = (obj, args) =>
                    {
                        _isStanConnectionLost = true;
                        OnConnectionLost?.Invoke();
                        TryToReconnect();
                    };
                    // The previous connection is disposed before it is replaced.
                    _connection?.Dispose();
                    _connection = _connectionFactory.CreateConnection(_clusterID, _clientID, opts);
                }

                // Retries stop only once connected; otherwise false is returned and the timer
                // keeps ticking.
                if (_connection.NATSConnection != null
                    && _connection.NATSConnection.State == NATS.Client.ConnState.CONNECTED)
                {
                    _retryToConnectTimer.Stop();
                    if (_isStanConnectionLost)
                    {
                        _isStanConnectionLost = false;
                        OnConnectionRestored?.Invoke();
                    }
                    return true;
                }
            }
           
            return false;
        }

        private void TryToReconnect()
        {
            _retryToConnectTimer.Start();
        }

        public void Subscribe<T>(string subject, int ackWait, EventHandler<MessageHandlerArgs<T>> handler)
        {
            // Returns silently while disconnected, so nothing is subscribed and the request is not
            // remembered.
            if(!IsConnected)
            {
                return;
            }
            // An existing subscription is closed first, ignoring errors from an already closed
            // connection or subscription, and then dropped so the new handler replaces it.
            if (_subscriptions.ContainsKey(subject))
            {
                try
                {
                    _subscriptions[subject].Close();
                } 
                catch(StanConnectionClosedException)
                {
                }
                catch(StanBadSubscriptionException)
                {
                }
                catch(NATS.Client.NATSConnectionClosedException)
                {
                }
                _subscriptions.Remove(subject);
            }

            var opts = StanSubscriptionOptions.GetDefaultOptions();
            // With a durable name, a new durable starts from the oldest stored message, while an
            // existing durable resumes where it stopped.
            opts.DeliverAllAvailable();
            opts.DurableName = _durableName;
            // With manual acks, a message is redelivered after ackWait unless the handler calls
            // Acknowledge.
            opts.ManualAcks = true;
            opts.AckWait = ackWait;
            var newSub = _connection.Subscribe(subject, _queueGroupName, opts, (sender, e) => {            
                // Each payload is JSON-deserialized into T before the handler runs, so a body that
                // does not parse throws inside this callback.
                handler(sender, new MessageHandlerArgs<T>(
                    Deserialize<T>(e.Message.Data),
                    e.Message.Sequence,
                    e.Message.TimeStamp,
                    e.Message.Redelivered,
                    () =>
                    {
                        e.Message.Ack();
                    }));                
            });
            _subscriptions.Add(subject, newSub);
           
        }

        public void Unsubscribe(string subject)
        {
            if (_subscriptions.ContainsKey(subject))
            {
                // Unsubscribe removes the durable interest on the server, unlike the Close call in
                // Subscribe, which keeps the durable's position.
                _subscriptions[subject].Unsubscribe();
                _subscriptions.Remove(subject);
            }
        }

        public async Task PublishAsync(string subject, object message)
        {
            // Starts retries and throws instead of sending, so nothing is buffered while
            // disconnected.
            if (!IsConnected)
            {
                TryToReconnect();
                throw new MessagePublishException("Connection status is not ready to publish message");
            }

            // Serialized with Newtonsoft defaults and sent as UTF-8, which Deserialize reverses
            // for subscribers.
            var json = JsonConvert.SerializeObject(message);
            try
            {
                await _connection.PublishAsync(subject, Encoding.UTF8.GetBytes(json));
            }
            catch (Exception ex)
            {
                // Any publish failure restarts retries and is rethrown wrapped, with the original
                // as InnerException.
                TryToReconnect();
                throw new MessagePublishException(ex);
            }
        }
        /// <summary>
        /// Sends the bytes unchanged, but subscribers still JSON-decode them, so the bytes must be
        /// UTF-8 JSON for the subscriber's T.
        /// </summary>
        public async Task PublishAsync(string subject, byte[] message)
        {
            if (!IsConnected)
            {
                TryToReconnect();
                throw new MessagePublishException("Connection status is not ready to publish message");
            }

            try
            {
                await _connection.PublishAsync(subject, message);
            }
            catch (Exception ex)
            {
                TryToReconnect();
                throw new MessagePublishException(ex);
            }
        }

        internal static T Deserialize<T>(byte[] bytes)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
        }
        public void Dispose()
        {
            // The timer is disposed first to stop further reconnect ticks; the connection is
            // disposed even if Close throws, and that exception still propagates.
            _retryToConnectTimer.Dispose();
            if (_connection == null)
            {
                return;
            }
            try
            {
                _connection.Close();
            } 
            finally
            {
                _connection.Dispose();
            }
        }
    }
}
