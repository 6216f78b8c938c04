/*
 * Defines the MediaAppData application data, which holds a collection of MediaSource entities in
 * the property store under property id 100.
 */
using System;
using IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class MediaAppData : Programming.ApplicationDataBase
    {
        public static readonly EntityClass MediaAppDataClass = new EntityClass("MediaAppData", Int16.MaxValue);
        public static readonly EntityProperty MediaSourcesProperty =
            new EntityProperty(100, "MediaSources") { DisplayOrdinal = 2 };
        public EntityCollection<MediaSource> MediaSources
        {
            get { return GetValue<EntityCollection<MediaSource>>(MediaSourcesProperty); }
            set { SetValue(MediaSourcesProperty, value); }
        }

        /// <summary>
        /// Starting every new instance with an empty collection means a freshly built object reads
        /// back a usable collection rather than whatever GetValue gives for an unset property.
        /// </summary>
        public MediaAppData()
        {
            MediaSources = new EntityCollection<MediaSource>();
        }
    }
}
