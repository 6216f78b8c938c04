/*
 * Holds an entity weakly so it can be collected; GetEntity then returns null.
 */
using System;

namespace IxtaTix.ObjectModel.Framework
{
    public class WeakEntityReference : WeakReference
    {
        public WeakEntityReference( EntityBase target ) : base( target )
        {
        }

        public EntityBase GetEntity() { return Target as EntityBase; }
    }
}
