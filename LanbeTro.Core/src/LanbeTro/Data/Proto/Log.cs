using System;
using ProtoBuf;

namespace LanbeTro.Data.Proto
{
    /// <summary>
    /// Wire values are the explicit enum numbers and do not follow declaration order; changing any of them
    /// breaks logs already stored.
    /// </summary>
    [ProtoContract(Name="LogParseType")]
    public enum LogParseType {
		[ProtoEnum(Name="Int8")]
		Int8 = 20,
		
		[ProtoEnum(Name="Int16")]
		Int16 = 16,
		
		[ProtoEnum(Name="Int32")]
		Int32 = 12,
		
		[ProtoEnum(Name="Float")]
		Float = 8,
		
		[ProtoEnum(Name="Double")]
		Double = 4,
	}

    /// <summary>
    /// Proto enum; Custom = 0 is also what an unset field reads as.
    /// </summary>
    [ProtoContract(Name="EventType")]
    public enum EventType {
		[ProtoEnum(Name="Custom")]
		Custom = 0,
		
		[ProtoEnum(Name="DM")]
		DM = 1,

		[ProtoEnum(Name="EventTypeVibration")]
		EventTypeVibration = 2,
	}
}
