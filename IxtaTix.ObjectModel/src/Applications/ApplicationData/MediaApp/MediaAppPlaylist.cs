/*
 * Declares the MediaAppPlaylist entity. Its only property is Name, which it reads and writes
 * through the EntityBase property store under property id 100 with a FixedSizeProperty of 48.
 */
using System;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
    public class MediaAppPlaylist : EntityBase
    {
        public static readonly EntityClass MediaAppPlaylistClass = new EntityClass("MediaAppPlaylist", Int16.MaxValue);
        public static readonly EntityProperty NameProperty =
            new EntityProperty(100, "Name") { DisplayOrdinal = 1, FixedSizeProperty = 48 };
        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
    }
}
