namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Copy and CopyDeep typed by the entity they are called on, e.g. page.Copy(true) gives a
    /// Page.
    /// </summary>
    public static class EntityCopyExtensions
    {
        public static T Copy<T>(this T entity, bool resetKeys = true) where T : EntityBase
        {
            return entity.Copy<T>(resetKeys);
        }

        public static T CopyDeep<T>(this T entity, bool resetKeys = false, bool cachable = true) where T : EntityBase
        {
            return entity.CopyDeep<T>(resetKeys, cachable);
        }
    }
}
