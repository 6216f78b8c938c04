/*
 * Exception that SetValue throws when a referenced GUID is missing from the entity cache.
 */
using System;

namespace IxtaTix.ObjectModel.Framework
{
    public class EntityCacheMissException : Exception
    {
        #region constructors

        public EntityCacheMissException()
        {
        }

        public EntityCacheMissException( string message )
            : base( message )
        {
        }

        #endregion
    }
}
