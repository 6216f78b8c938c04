namespace IxtaTix.Core.ProtoConduit;

/// <summary>
/// Proto messages that inherit from this should return the address they
/// received the message from, i.e. who sent the message
/// </summary>
public interface IDeviceAddress
{
  /// <summary>
  /// The address the message was received from, meaning the sender.
  /// </summary>
  string DeviceAddress { get; }
}
