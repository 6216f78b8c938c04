/*
 * Writes an image reference as the numeric image ID that the serializer's image cache assigns for
 * the current format.
 */
using System;
using System.Text;

using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityImageIdProperty : EntityProperty, ICacheableReference
    {
        public EntityImageIdProperty(int ordinal, string propertyName)
            : base(ordinal, propertyName)
        {
        }

        public bool ThrowsOnCacheMiss { get; set; } = true;

        public override bool IsObjectPointer
        {
            get
            {
                return false;
            }
        }

        public override byte[] GetByteValue(EntityDataSerializer serializer, EntityBase entity)
        {
            Arg.ValidateNotNull("serializer", serializer);

            ImagesList imagesCache = serializer.GetImagesListCache();
            object value = this.GetValue(entity, serializer);
            // A missing value and a GUID the cache does not know both fall back to
            // ImageInstance.Empty, so the lookup still asks for the empty image's ID rather than
            // stopping.
            if (value == null)
            {
                value = IxtaTix.ObjectModel.Framework.ImageInstance.Empty;
            }

            ImageInstance imageReference = imagesCache.GetImageByGuid(value.ToString());
            if (imageReference == null)
            {
                imageReference = IxtaTix.ObjectModel.Framework.ImageInstance.Empty;
            }

            return BitConverter.GetBytes(imagesCache.GetImageID(serializer.Format, imageReference));
        }
    }
}
