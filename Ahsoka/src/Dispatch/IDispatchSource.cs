/*
 * Implemented by types that raise HandleDispatchMessage events carrying plain EventArgs.
 */
using System;

namespace Ahsoka.Dispatch
{
    public interface IDispatchSource
    {
        event EventHandler<EventArgs> HandleDispatchMessage;
    }
}
