using System;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
	/// <summary>
	/// Enum values are the wire codes; renumbering or reusing one breaks messages exchanged with
	/// peers built against the old numbering.
	/// </summary>
	[ProtoContract(Name = @"ListDataType")]
	public enum ListDataType
	{

		/// <summary>
		/// Negative values are encoded by protobuf as ten-byte varints.
		/// </summary>
		[ProtoEnum(Name = @"Invalid", Value = -1)]
		Invalid = -1,

		[ProtoEnum(Name = @"Integer32", Value = 0)]
		Integer32 = 0,

		[ProtoEnum(Name = @"Float", Value = 1)]
		Float = 1,

		[ProtoEnum(Name = @"Double", Value = 2)]
		Double = 2,

		[ProtoEnum(Name = @"Bool", Value = 3)]
		Bool = 3,

		[ProtoEnum(Name = @"Integer16", Value = 4)]
		Integer16 = 4,

		[ProtoEnum(Name = @"Integer8", Value = 5)]
		Integer8 = 5,

		[ProtoEnum(Name = @"CharArray", Value = 6)]
		CharArray = 6,

		[ProtoEnum(Name = @"Integer64", Value = 7)]
		Integer64 = 7,
	}
}
