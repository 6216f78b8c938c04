using System;
using ProtoBuf;

namespace LanbeTro.Data.Proto
{
    /// <summary>
    /// Wire values are set by ProtoEnum and do not follow declaration order; changing any of them
    /// breaks logs already stored.
    /// </summary>
    [ProtoContract(Name="LogParseType")]
    public enum LogParseType {
		[ProtoEnum(Name="Int8", Value=20)]
		Int8 = 20,
		
		[ProtoEnum(Name="Int16", Value=16)]
		Int16 = 16,
		
		[ProtoEnum(Name="Int32", Value=12)]
		Int32 = 12,
		
		[ProtoEnum(Name="Float", Value=8)]
		Float = 8,
		
		[ProtoEnum(Name="Double", Value=4)]
		Double = 4,
	}

    /// <summary>
    /// Proto enum; Custom = 0 is also what an unset field reads as.
    /// </summary>
    [ProtoContract(Name="EventType")]
    public enum EventType {
		[ProtoEnum(Name="Custom", Value=0)]
		Custom = 0,
		
		[ProtoEnum(Name="DM", Value=1)]
		DM = 1,
	}
}
