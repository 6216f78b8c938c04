/*
 * Defines the application data entity that HttpConnApplication.Initialize installs in place of an
 * empty one. It holds two entity-backed collections: mappings for remote variables and for remote
 * strings. Each collection is stored under its own EntityProperty and read or written through the
 * base GetValue and SetValue.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class CMAppData : ApplicationDataBase
    {
        public static readonly EntityClass CMAppDataClass = new EntityClass("CMAppData");
        /// <summary>
        /// The numbers 100 and 101 separate the two collections within this entity's property
        /// store.
        /// </summary>
        public static readonly EntityProperty RemoteVariablesProperty = new EntityProperty(100, "RemoteVariables");
        public static readonly EntityProperty RemoteStringsProperty = new EntityProperty(101, "RemoteStrings");

        public EntityCollection<RemoteVariableItem> RemoteVariables
        {
            get => GetValue<EntityCollection<RemoteVariableItem>>(RemoteVariablesProperty);
            set => SetValue(RemoteVariablesProperty, value, false);
        }

        public EntityCollection<RemoteStringItem> RemoteStrings
        {
            get => GetValue<EntityCollection<RemoteStringItem>>(RemoteStringsProperty);
            set => SetValue(RemoteStringsProperty, value, false);
        }

        /// <summary>
        /// Both collections are created here, so a new instance starts with two empty collections
        /// rather than unset values.
        /// </summary>
        public CMAppData()
        {
            RemoteVariables = new EntityCollection<RemoteVariableItem>();
            RemoteStrings = new EntityCollection<RemoteStringItem>();
        }
    }
}
