/*
 * Turns every member of an enum's type into a ConfigListItemCollection entry, using the member
 * name for both text arguments and the boxed member as the value.
 */
using System;

namespace IxtaTix.ObjectModel.Framework
{
    public static class EnumerationExtensions
    {
        public static ConfigListItemCollection GetConfigListItems(this Enum value)
        {
            var configListItems = new ConfigListItemCollection();
            var type = value.GetType();
            var names = Enum.GetValues(type);
            foreach (var name in names)
            {
                configListItems.Add(Enum.GetName(type, name), Enum.GetName(type, name), name);
            }
            return configListItems;
        }
    }
}
