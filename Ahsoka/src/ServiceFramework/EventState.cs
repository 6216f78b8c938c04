/*
 * Outcome states for an event: none, passed, failed, plus pre-passed and pre-failed.
 */
namespace Ahsoka.ServiceFramework
{
    public enum EventState
    {
        None,
        Passed,
        Prepassed,
        Prefailed,
        Failed,
    }
}
