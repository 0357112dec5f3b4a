/*
 * Disposable subscriber to messages of type T, which is started and stopped by explicit calls.
 */
using System;

namespace ZaldaTix.Shared.DataMessage
{
    public interface IDataMessageSubscriber<T> : IDisposable
    {
        void Subscribe();
        void Unsubscribe();
    }
}
