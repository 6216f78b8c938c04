/*
 * Entity holding a file name as raw bytes rather than as a string. The property is declared with a
 * fixed size of 128 and no SerializerFormats.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming.Structures
{
    public class FileInfoData : EntityBase
    {
        #region Public static entity classes

        public static readonly EntityClass FileInfoDataClass = new EntityClass("FileInfoData");

        #endregion

        #region Public static entity properties

        public static readonly EntityProperty FileNameProperty = new EntityProperty(100, "FileName") {FixedSizeProperty = 128};
   
        #endregion

        #region Public properties

        public byte[] FileName
        {
            get {
                return GetValue<byte[]>(FileNameProperty);
            }
            set {
                SetValue(FileNameProperty, value);
            }
        }


        #endregion

        public FileInfoData()
        {
        }
    }
}
