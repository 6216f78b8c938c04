/*
 * Lets a component be stopped or started on behalf of a requester object.
 */
namespace Ahsoka.Dispatch
{
    public interface ICanAutoStart
    {
        void AutoStop(object requester);
        void AutoStart(object requester);
    }
}
