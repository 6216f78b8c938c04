/*
 * Accepts an untyped message object into an implementation's own queue.
 */
namespace Ahsoka.Dispatch
{
    public interface ICanQueue
    {
        void Enqueue(object message);
    }
}
