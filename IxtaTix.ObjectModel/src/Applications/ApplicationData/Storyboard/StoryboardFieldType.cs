/*
 * Lists storyboard field data types, valued 0 to 9 in declaration order. Each Description pairs a
 * readable name with a short code whose leading digit matches the byte width, for example 4 in 4u1
 * for the 32-bit unsigned type. Float32 is 0 and therefore the default.
 */
using System;
using System.ComponentModel;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard
{
    public enum StoryboardFieldType
    {
        [Description("32 Bit Float 4f1")]
        Float32,
        [Description("64 Bit Unsigned Integer 8u1")]
        UnsignedInteger64,
        [Description("32 Bit Unsigned Integer 4u1")]
        UnsignedInteger32,
        [Description("16 Bit Unsigned Integer 2u1")]
        UnsignedInteger16,
        [Description("8 Bit Unsigned Integer 1u1")]
        UnsignedInteger8,
        [Description("64 Bit Signed Integer 8s1")]
        SignedInteger64,
        [Description("32 Bit Signed Integer 4s1")]
        SignedInteger32,
        [Description("16 Bit Signed Integer 2s1")]
        SignedInteger16,
        [Description("8 Bit Signed Integer 1s1")]
        SignedInteger8,
        [Description("String 1s0")]
        String,
    }
}
