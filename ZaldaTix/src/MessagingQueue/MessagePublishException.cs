/*
 * Raised by publishing when the client is disconnected or the send fails; in the second case the
 * original error becomes InnerException.
 */
using System;

namespace ZaldaTix.MessagingQueue
{
    public class MessagePublishException : Exception
    {
        public MessagePublishException(string message) : base(message)
        {

        }
        public MessagePublishException(string message, Exception ex) : base(message, ex)
        {
        }
        public MessagePublishException(Exception ex) : base (null, ex)
        {

        }
    }
}
