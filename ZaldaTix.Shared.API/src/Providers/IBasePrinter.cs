/*
 * Declares a disposable printer that takes raw bytes to write.
 */
using System;

namespace ZaldaTix.Shared.API.Providers
{
    public interface IBasePrinter : IDisposable
    {
        void Write(byte[] bytes);
    }
}
