/*
 * Carries a notification's transport id and payload; ShouldRaiseEvent defaults to true.
 */
namespace Ahsoka.ServiceFramework
{
  public class NotificationEventArgs<T> : EventArgs
  {
    public T TransportId { get; set; }

    public object NotificationObject { get; set; }

    public bool ShouldRaiseEvent { get; set; } = true;
  }
}
