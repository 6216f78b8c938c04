/*
 * Protobuf-net contract whose Ids enum defines only None = 0; IExtensible keeps fields this class
 * doesn't declare.
 */
using ProtoBuf;

namespace Ahsoka.Services.Gateway
{
	[ProtoContract()]
	public class GatewayMessageTypes : IExtensible
    {
		private IExtension __pbn__extensionData;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			=> Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
		[ProtoContract()]
		public enum Ids
		{
			[ProtoEnum(Name = @"NONE")]
			None = 0,
		}
	}
}
