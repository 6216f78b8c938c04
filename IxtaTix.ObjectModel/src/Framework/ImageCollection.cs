/*
 * Keeps images in an entity collection along with a lookup by GUID string, and InsertItem and
 * RemoveItem update both together. A lookup by id returns ImageInstance.Empty instead of failing.
 * Once LoadComplete is set, each inserted image gets the lowest unused positive ordinal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework;

public class ImageCollection : EntityCollection<ImageInstance>
{
    Dictionary<string, ImageInstance> imageLookup = new Dictionary<string, ImageInstance>();

    public bool LoadComplete { get; internal set; }

    protected override void InsertItem(int index, ImageInstance item)
    {
        Arg.ValidateNotNull("item", item);

        base.InsertItem(index, item);

        imageLookup[item.GuidAsString] = item;

        // Ordinals set during loading are kept as loaded; only inserts made after LoadComplete are
        // renumbered.
        if (LoadComplete)
            item.Ordinal = NextOrdinal();
    }

    protected override void RemoveItem(int index)
    {
        var entity = (EntityBase)this[index];

        imageLookup.Remove(entity.GuidAsString);
        base.RemoveItem(index);
    }
        

    public bool ContainsKey(string imageId)
    {
        if (imageLookup.ContainsKey(imageId))
        {
            return true;
        }

        return false;
    }

    public ImageInstance this[string imageId]
    {
        get
        {
            ImageInstance curr = ImageInstance.Empty;

            if (imageId != null && imageLookup.TryGetValue(imageId, out curr))
            {
                return curr;
            }
            else
            {
                return ImageInstance.Empty;
            }
        }
    }

    public int NextOrdinal()
    {
        var usedNumbers = imageLookup.OrderBy(item => item.Value.Ordinal).Select(item => item.Value.Ordinal);

        // The new item is already in the lookup, so the sequence is not empty. Example: ordinals
        // 0, 1, 2, 4 give Range(1, 5), which is 1 to 5. Removing the used values leaves 3 as the
        // first. With 0, 1, 2, 3 the result is 4.
        int next = Enumerable.Range(1, Enumerable.Last(usedNumbers) + 1).Except(usedNumbers).First();

        return next;
    }
}
