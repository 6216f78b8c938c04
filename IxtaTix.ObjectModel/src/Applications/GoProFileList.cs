/*
 * Describes one file entry as an entity, in the same pattern as the camera list: a class
 * descriptor, six property descriptors, and typed accessors that go through the base entity's
 * GetValue and SetValue. Timestamp is kept as a string rather than a date type, so any parsing or
 * formatting happens wherever it is read or written.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class GoProFileList : EntityBase
    {
        public static readonly EntityClass GoProFileListClass = new EntityClass("GoProFileList");

        public static readonly EntityProperty FileNameProperty = new EntityProperty(100, "FileName") { DisplayOrdinal = 1, FixedSizeProperty = 96 };
        public static readonly EntityProperty FolderNameProperty = new EntityProperty(101, "FolderName") { DisplayOrdinal = 2, FixedSizeProperty = 160 };
        public static readonly EntityProperty TimestampProperty = new EntityProperty(102, "Timestamp") { DisplayOrdinal = 3, FixedSizeProperty = 24 };
        /// <summary>
        /// Size and LVRSize are ints with no FixedSizeProperty. Each of the four string properties
        /// sets one, from 24 for Timestamp to 256 for LocalImageFile.
        /// </summary>
        public static readonly EntityProperty SizeProperty = new EntityProperty(103, "Size") { DisplayOrdinal = 4 };
        public static readonly EntityProperty LVRSizeProperty = new EntityProperty(104, "LVRSize") { DisplayOrdinal = 5 };
        public static readonly EntityProperty LocalImageFileProperty = new EntityProperty(105, "LocalImageFile") { DisplayOrdinal = 6, FixedSizeProperty = 256 };

        /// <summary>
        /// Every setter passes false as the third SetValue argument, as in the camera list.
        /// </summary>
        public string FileName { get => GetValue<string>(FileNameProperty); set => SetValue(FileNameProperty, value, false); }
        public string FolderName { get => GetValue<string>(FolderNameProperty); set => SetValue(FolderNameProperty, value, false); }
        public string Timestamp { get => GetValue<string>(TimestampProperty); set => SetValue(TimestampProperty, value, false); }
        public int Size { get => GetValue<int>(SizeProperty); set => SetValue(SizeProperty, value, false); }
        public int LVRSize { get => GetValue<int>(LVRSizeProperty); set => SetValue(LVRSizeProperty, value, false); }
        public string LocalImageFile { get => GetValue<string>(LocalImageFileProperty); set => SetValue(LocalImageFileProperty, value, false); }   

        public GoProFileList() : base()
        {

        }
    }
   
}
