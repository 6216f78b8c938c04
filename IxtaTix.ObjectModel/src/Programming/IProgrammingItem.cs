/*
 * Combines the entity, name, group, caching and change-notification contracts, and adds an image
 * and type description.
 */
using System.ComponentModel;
using System.Drawing;

using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Programming
{
    public interface IProgrammingItem : INotifyPropertyChanged, IEntity, IHasName, IHasGroup, ICacheable
    {
        Image Image { get; }

        string TypeDescription { get; }
    }
}
