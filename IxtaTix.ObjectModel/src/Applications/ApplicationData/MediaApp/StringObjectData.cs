/*
 * Defines an entity that holds a name and a description string. Each string is keyed by a static
 * EntityProperty descriptor and read or written through the base class's GetValue and SetValue
 * instead of a backing field.
 */
using System.ComponentModel;

using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData.MediaApp
{
    public class StringObjectData : EntityBase
    {
        #region Entity Definition

        #region Storage Definition

        /// <summary>
        /// One shared static EntityClass descriptor names this entity type for every
        /// StringObjectData.
        /// </summary>
        public static readonly EntityClass StringObjectDataClass = new EntityClass("StringObjectData");

        /// <summary>
        /// Name is keyed by id 101 with FixedSizeProperty 64, and Description by 102 with 128;
        /// DisplayOrdinal 2 and 3 put Name first.
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(
            101, "Name")
        {
            DisplayOrdinal = 2,
            FixedSizeProperty = 64
        };
        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public static readonly EntityProperty DescriptionProperty = new EntityProperty(
            102, "Description")
        {
            DisplayOrdinal = 3,
            FixedSizeProperty = 128
        };
        public string Description
        {
            get { return GetValue<string>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        #endregion

        #endregion
    }
}
