/*
 * Tags the element type of a list for protobuf serialization, with Invalid at -1 and each
 * supported type numbered from zero.
 */
using System;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
	[ProtoContract(Name = @"ListDataType")]
	public enum ListDataType
	{

		[ProtoEnum(Name = @"Invalid")]
		Invalid = -1,

		/// <summary>
		/// These numbers are what goes on the wire, so changing or reusing one alters how stored
		/// data is read.
		/// </summary>
		[ProtoEnum(Name = @"Integer32")]
		Integer32 = 0,

		[ProtoEnum(Name = @"Float")]
		Float = 1,

		[ProtoEnum(Name = @"Double")]
		Double = 2,

		[ProtoEnum(Name = @"Bool")]
		Bool = 3,

		[ProtoEnum(Name = @"Integer16")]
		Integer16 = 4,

		[ProtoEnum(Name = @"Integer8")]
		Integer8 = 5,

		[ProtoEnum(Name = @"CharArray")]
		CharArray = 6,

		[ProtoEnum(Name = @"Integer64")]
		Integer64 = 7,
	}
}
