/*
 * Immutable value handed to subscription handlers: deserialized data, delivery metadata, and
 * Acknowledge, a callback that confirms this one message to the server.
 */
using System;

namespace ZaldaTix.MessagingQueue
{
    public class MessageHandlerArgs<T>
    {
        public MessageHandlerArgs(T data, ulong sequence, DateTime timestamp, bool redelivered, Action acknowledge)
        {
            this.Data = data;
            this.Sequence = sequence;
            this.TimeStamp = timestamp;
            this.Redelivered = redelivered;
            this.Acknowledge = acknowledge;
        }

        public ulong Sequence { get; }
        public DateTime TimeStamp { get; }
        public T Data { get; }
        public bool Redelivered { get; }
        public Action Acknowledge { get; }
    }
}
