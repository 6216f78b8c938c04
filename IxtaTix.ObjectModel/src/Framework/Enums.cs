/*
 * Shared enumerations: flag sets for serializer formats and activity kinds, and value lists for
 * undo command kinds, image file types, and bitmap formats and compression.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxtaTix.ObjectModel.Framework
{
    [Flags]
    public enum SerializerFormats
    {
        None                    = 0x00,
        ConfigToolFormat        = 0x01,
        LargeDeviceFormat       = 0x02,
        SmallDeviceFormat       = 0x04
    }

    [Flags]
    public enum ActivityType
    {
        /// <summary>
        /// All is zero, so it adds no bits when combined and HasFlag(All) is true for any value.
        /// </summary>
        All                             = 0x00,
        StateDiagramingActivity         = 0x01,
        EmbeddedProgrammingActivity     = 0x02
    }

    public enum UserCommandType
    {
        AddedItem,
        RemovedItem,
        PropertyChange
    }

    public enum ImageFileType
    {
        BIN,
        JPEG,
        PNG,
        TIFF,
        BMP
    }

    [SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Enum value names are sent down to the device--DO NOT change them unless you know what you are doing.")]
    public enum FastBitmapDataFormat
    {
        None = 0x00,
        ImageFmt1bppUncompressed = 0x01,
        /// <summary>
        /// 0x81 is the uncompressed value 0x01 with the high bit 0x80 set.
        /// </summary>
        ImageFmt1bppCompressed = 0x81
    }

    public enum FastBitmapCompression
    {
        None = 0x00,
        LZSS = 0x01,
        RLE = 0x02
    }
}
