using System;
using ZaldaTix.MessagingQueue;
using ZaldaTix.Shared.Logging;

namespace ZaldaTix.Shared.DataMessage
{
    /// <summary>
    /// Subscribes each channel through the message service and hands every message to the handler; a message is
    /// acknowledged when the handler returns true, otherwise it comes again after the ack wait. When the connection
    /// comes back the channels are subscribed again (while the queue is enabled).
    /// </summary>
    public abstract class DataMessageSubscriberBase<T> : IDataMessageSubscriber<T>
    {
        private const int AckWaitInMilliseconds = 30000;
        private readonly IMessageService _messageService;
        private readonly IDataMessageHandler<T> _dataMessageHandler;
        private readonly ILogService _logService;

        protected DataMessageSubscriberBase(IMessageService messageService, IDataMessageHandler<T> dataMessageHandler, ILogService logService)
        {
            _messageService = messageService;
            _dataMessageHandler = dataMessageHandler;
            _logService = logService;
            _messageService.OnConnectionRestored += ConnectionRestored;
        }

        public abstract string[] ChannelNames { get; }
        public abstract string ProcessName { get; }
        protected abstract MessageQueueConfiguration MessageQueueConfiguration { get; }

        protected virtual void OnConnectionRestored()
        {
        }

        private void ConnectionRestored()
        {
            if (MessageQueueConfiguration.Enable)
                Subscribe();
            OnConnectionRestored();
        }

        public void Subscribe()
        {
            foreach (var channelName in ChannelNames)
            {
                _messageService.Subscribe<T>(channelName, AckWaitInMilliseconds, async (sender, e) =>
                {
                    try
                    {
                        if (await _dataMessageHandler.Handler(channelName, e.Data))
                            e.Acknowledge();
                    }
                    catch (Exception ex)
                    {
                        await _logService.WriteAsync(LogType.Error, "System", ProcessName, nameof(Subscribe), ex);
                    }
                });
            }
        }

        public void Unsubscribe()
        {
            foreach (var channelName in ChannelNames)
                _messageService.Unsubscribe(channelName);
        }

        public void Dispose()
        {
            _messageService.OnConnectionRestored -= ConnectionRestored;
            Unsubscribe();
        }
    }
}
