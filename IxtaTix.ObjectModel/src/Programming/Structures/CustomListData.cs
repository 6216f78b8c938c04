/*
 * Entity holding a list's raw data as a byte buffer plus an integer size. The buffer property is
 * declared with a fixed size of 8192, and neither property names any SerializerFormats, unlike the
 * configuration-tool properties elsewhere.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming.Structures
{
    public class CustomListData : EntityBase
    {
        #region Public static entity classes

        public static readonly EntityClass CustomListDataClass = new EntityClass("CustomListData");

        #endregion

        #region Public static entity properties

        public static readonly EntityProperty SizeProperty = new EntityProperty(100, "Size");

        public static readonly EntityProperty DataBufferProperty = new EntityProperty(104, "DataBuffer") {FixedSizeProperty = 8192};

        #endregion

        #region Public properties

        public byte[] DataBuffer
        {
            get { return GetValue<byte[]>(DataBufferProperty); }
            set { SetValue(DataBufferProperty, value); }
        }


        public int Size
        {
            get { return GetValue<int>(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        #endregion

        public CustomListData()
        {
        }
    }
}
