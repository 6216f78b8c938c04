/*
 * An entity listing its promotable children and its collection of property promoters.
 */
using System.Collections.Generic;
namespace IxtaTix.ObjectModel.Framework
{
    public interface ISupportsPropertyPromotion : IEntity
    {
        IEnumerable<EntityBase> PromotableChildren { get; }
        EntityCollection<EntityPropertyPromoter> Promoters { get; }
    }
}
