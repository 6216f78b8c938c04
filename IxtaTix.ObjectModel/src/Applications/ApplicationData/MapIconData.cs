/*
 * Holds one map icon as an entity: its IconType plus a string image id that is resolved through
 * the current culture's image cache. When its parent is a MapDrawingWidget, IconIndex gives the
 * icon's position among icons of the same type in that widget's IconList. This is the same
 * per-type grouping the widget uses when it counts and draws icons.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;

using IxtaTix.ObjectModel.Framework;
using System.Linq;
using System.Drawing;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class MapIconData : EntityBase
    {
        public static readonly EntityClass GaugeDataClass = new EntityClass("MapIconData");

        /// <summary>
        /// Property definition for the <see cref="IconType"/>.
        /// </summary>
        public static readonly EntityProperty IconTypeProperty = new EntityProperty(215, "IconType");

        /// <summary>
        /// Property definition for the <see cref="Image"/>.
        /// </summary>
        public static readonly EntityImageIdProperty ImageProperty = new EntityImageIdProperty(222, "Image") { Label = "Image", Group = "Image", SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Type of icon
        /// </summary>
        public MapIconTypes IconType
        {
            get { return GetValue<MapIconTypes>(IconTypeProperty); }
            set { SetValue(IconTypeProperty, value); }
        }

        /// <summary>
        /// Index of this element in the list.
        /// </summary>
        public int IconIndex
        {
            get
            {
                // IconIndex returns 0 for the first icon of its type. It also returns 0 when the
                // parent is not a MapDrawingWidget or this icon is not found in the list, so 0
                // alone does not prove membership. Example: with IconList [WayPoint A, Buddy B,
                // WayPoint C], C returns 1 and B returns 0.
                if (Parent is MapDrawingWidget)
                {
                    MapDrawingWidget map = Parent as MapDrawingWidget;

                    IEnumerable<MapIconData> list = map.IconList.Where(x => x.IconType == IconType);

                    int index = 0;
                    foreach (MapIconData item in list)
                    {
                        if (item == this)
                        {
                            return index;
                        }
                        index++;
                    }
                }
                return 0;
            }
        }

        public string Image
        {
            get
            {
                return GetValue<string>(ImageProperty);
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        public ImageInstance ImageInstance
        {
            get
            {
                return (ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[Image]);
            }
            set
            {
                // A null assignment leaves the stored id unchanged.
                if (value != null)
                {
                    Image = value.GuidAsString;
                }
            }
        }

        public Image ImageBitmap
        {
            get
            {
                ImageInstance instance = ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[Image];
                // When the cache lookup yields null, the bitmap of ImageInstance.Empty is returned
                // in its place.
                if (instance != null)
                {
                    return instance.Image;
                }
                return (ImageInstance.Empty.Image);
            }
        }

        /// <summary>
        /// Construction of an entity
        /// </summary>
        public MapIconData()
        {
        }
    }
}
