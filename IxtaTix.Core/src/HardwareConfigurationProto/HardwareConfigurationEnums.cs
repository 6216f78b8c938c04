/*
 * Protobuf-serializable enums of hardware configuration settings, each with one member at value 0,
 * the protobuf default.
 */
using System;
using ProtoBuf;

namespace IxtaTix.Core.HardwareConfigurationProto
{
  [Serializable, ProtoContract()]
  public enum InternalControllerType
  {
    E51 = 0,
  }

  [Serializable, ProtoContract()]
  public enum i2sSampleRate
  {
    SampeRate441k = 0,
  }

  [Serializable, ProtoContract()]
  public enum i2sRole
  {
    Slave = 0,
  }
}
