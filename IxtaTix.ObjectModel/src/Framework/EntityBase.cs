/*
 * Base class for model entities that keep every property value in a private dictionary keyed by
 * EntityProperty and form a tree through Parent links and through entity-valued or list-valued
 * properties. SetValue is the only writer of that dictionary: it stores the value, reparents child
 * entities, sets the static HasChanged flag, and on foreground threads raises PropertyChanged and
 * records undo commands. A static cache maps GUID strings to weak references for entities under
 * the loaded root model. RootModelLoaded fills that cache, and RootModelUnloaded clears it. While
 * the cache is loaded, the Parent setter and SetValue keep it and each target's back-reference
 * list current as entities move or references change. Tree walks gather, search, find and locate
 * entities, and Copy and CopyDeep clone a subtree by a serializer round trip, optionally giving
 * the clone new GUIDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using System.Xml.XPath;
using IxtaTix.ObjectModel.Framework.Utility;

namespace IxtaTix.ObjectModel.Framework
{
    /// <summary>
    /// Entity state lives in the data dictionary. Typed properties such as Guid read and write it
    /// through GetValue and SetValue, keyed by shared static EntityProperty instances, so entities
    /// of one class differ only in the values stored against those keys.
    /// </summary>
    [DataContract]
    public class EntityBase : IEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// String form of Guid, refreshed by SetValue whenever an EntityGuidProperty is written.
        /// GuidAsString returns it, and it is the key used in the entity cache.
        /// </summary>
        private string guidAsStringCached;
        private static object syncRoot;
        public static readonly EntityGuidProperty GuidProperty;

        /// <summary>
        /// Flag that makes serialized walks and SearchForItem skip this entity, and by default
        /// hides it from search. It is created with ConfigToolFormat as its format.
        /// </summary>
        public static readonly EntityProperty IgnoreInBinaryFormatsProperty;

        /// <summary>
        /// Cleared by PrepareForExport and, like the other two base properties, left out of
        /// GetEditableProperties.
        /// </summary>
        public static readonly EntityProperty ExternalKeyProperty;

        private Dictionary<EntityProperty, object> data = new Dictionary<EntityProperty, object>();
        /// <summary>
        /// Copy of data ordered by property Ordinal. GetSortedData builds it lazily, and every
        /// store in SetValue resets it to null.
        /// </summary>
        private KeyValuePair<EntityProperty, object>[] sortedData;
        /// <summary>
        /// Back-references: the (entity, property) pairs whose GUID-valued reference property
        /// points at this entity. AddToEntityCache and SetValue fill it, SearchForItem reads it,
        /// and the cache removal methods empty it.
        /// </summary>
        private List<ReferencedItem> referenceItems = new List<ReferencedItem>();
        /// <summary>
        /// Shared by all entities: maps a GUID string to a weak reference for cacheable entities
        /// under the loaded root model. A non-empty cache is what switches on reference bookkeeping
        /// in SetValue and cache maintenance in the Parent setter.
        /// </summary>
        protected static Dictionary<string, WeakEntityReference> entityCache;
        /// <summary>
        /// Weak references to every entity gathered when the root model loaded, used to run the
        /// load and unload hooks.
        /// </summary>
        protected static List<WeakEntityReference> rootModelChildren;
        public static Type RootModelType { get; set; }
        /// <summary>
        /// Process-wide dirty flag, set by SetValue and NotifyPropertyChanged for ConfigToolFormat
        /// properties unless the entity, the property or SuspendChangeNotification suppresses it.
        /// This class only ever sets it to true.
        /// </summary>
        public static bool HasChanged { get; set; }

        /// <summary>
        /// True only while IEntity.Delete runs on this entity.
        /// </summary>
        public bool Deleting { get; private set; }
        public virtual bool IgnoreInChangeNotification { get { return false; } }
        public static bool SuspendChangeNotification { get; set; }

        /// <summary>
        /// When false, Parent changes on this entity skip cache maintenance. Only CopyDeep changes
        /// it.
        /// </summary>
        public bool Cachable { get; private set; } = true;

        private EntityBase parent;
        public virtual EntityBase Parent
        {
            get { return parent; }
            set
            {
                // With an empty cache or a non-cachable entity the link is simply stored.
                // Otherwise the topmost ancestor is compared with RootModelType before and after
                // the change: joining the root model tree adds this subtree to the cache, and
                // leaving it removes the subtree and its back-references. Example: setting Parent
                // to null on an entity under the root makes GetParent return the entity itself, so
                // the move counts as leaving.
                if (Cachable && entityCache.Count > 0)
                {
                    // With findTop true, GetParent returns the topmost ancestor whatever type is
                    // passed, or this entity when it has no parent.
                    bool wasInRootModel = GetParent(RootModelType, true).GetType() == RootModelType;
                    parent = value;
                    bool isInRootModel = GetParent(RootModelType, true).GetType() == RootModelType;

                    if (wasInRootModel == true && isInRootModel == false)
                        RemoveFromEntityCache();
                    else if (wasInRootModel == false && isInRootModel == true)
                        AddToEntityCache();
                }
                else
                    parent = value;
            }
        }

        /// <summary>
        /// Creates the three shared base properties, with ordinals 0, 1 and 2, and the empty cache
        /// collections before calling EntityClass.AllEntityClasses.
        /// </summary>
        static EntityBase()
        {
            syncRoot = new object();
            GuidProperty = new EntityGuidProperty(0, "Guid") { IgnoreInChangeNotification = true, HideInScripting = true };
            IgnoreInBinaryFormatsProperty = new EntityProperty(1, "IgnoreInBinaryFormats", SerializerFormats.ConfigToolFormat);
            ExternalKeyProperty = new EntityProperty(2, "ExternalKey", SerializerFormats.ConfigToolFormat);
            entityCache = new Dictionary<string, WeakEntityReference>();
            rootModelChildren = new List<WeakEntityReference>();
            EntityClass.AllEntityClasses();
        }
        
        public EntityBase()
        {
            // Goes through SetValue, which also fills guidAsStringCached. GuidProperty is flagged
            // IgnoreInChangeNotification, so construction neither sets HasChanged nor raises a
            // notification.
            Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Makes root the current root model. The cache is reset to root's cacheable subtree, then
        /// every entity in the tree is snapshotted and OnRootModelLoaded is called on those still
        /// alive. The hooks run after the cache is filled, so they can resolve references with
        /// FindInCache.
        /// </summary>
        public static void RootModelLoaded(EntityBase root)
        {
            RootModelType = root.GetType();

            ClearEntityCache();
            root.AddToEntityCache();
            rootModelChildren.Clear();
            // Gathers without filters, so entities flagged IgnoreInBinaryFormats or INotCacheable
            // also get the hook. Root itself is included because GetEntities adds the starting
            // entity when it matches the type.
            rootModelChildren.AddRange(root.GatherEntities<EntityBase>(false, false).Select((x) => { return new WeakEntityReference(x); }));
            foreach (WeakEntityReference weakEntityRef in rootModelChildren)
            {
                var entity = weakEntityRef.GetEntity();
                if (entity != null)
                    entity.OnRootModelLoaded();
            }
        }

        public virtual void OnRootModelLoaded()
        {
        }

        public static void RootModelUnloaded()
        {
            // The unload hooks run first, while the cache is still populated; only then are the
            // cache, the snapshot and RootModelType dropped.
            foreach (WeakEntityReference weakEntityRef in rootModelChildren)
            {
                var entity = weakEntityRef.GetEntity();
                if (entity != null)
                    entity.OnRootModelUnloaded();
            }
            ClearEntityCache();
            rootModelChildren.Clear();
            RootModelType = null;
        }

        public virtual void OnRootModelUnloaded()
        {
        }

        public static T FindInCache<T>(string guid) where T : class
        {
            // Returns null for a null or empty key, an unknown key, an entity that has already
            // been collected, or one that is not a T.
            if (string.IsNullOrEmpty(guid))
                return null;

            WeakEntityReference weakEntityRef = null;
            if (entityCache.TryGetValue(guid, out weakEntityRef))
                return weakEntityRef.GetEntity() as T;
            return null;
        }

        public void AddToEntityCache()
        {
            // Makes two passes over this subtree, with INotCacheable branches pruned. The first
            // pass keys every ICacheable entity by its GUID string, so a duplicate GUID overwrites
            // the earlier entry. The second pass adds a back-reference on the target for each
            // ConfigToolFormat reference property holding the GUID string of a cached entity. This
            // order lets a reference resolve to an entity that appears later in the walk.
            var items = this.GatherEntities<EntityBase>(false, true);

            foreach (EntityBase item in items.Where((x) => { return x is ICacheable; }))
                entityCache[item.GuidAsString] = new WeakEntityReference(item);

            foreach (EntityBase item in items)
            {
                // Example: if entity A stores B's GUID string under reference property P and B is
                // cached, B.referenceItems gains (A, P).
                foreach (KeyValuePair<EntityProperty, object> entry in item.data)
                {
                    EntityProperty property = entry.Key;
                    if ((property is ICacheableReference) == true && property.SerializationType.HasFlag(SerializerFormats.ConfigToolFormat))
                    {
                        string guid = entry.Value as string;
                        WeakEntityReference weakEntityRef = null;
                        if (guid != null && entityCache.TryGetValue(guid, out weakEntityRef))
                            weakEntityRef.GetEntity().AddReferenceItem(item, property);
                    }
                }
            }
        }

        private void RemoveFromEntityCache()
        {
            // Drops any back-reference held by a live cached entity that points from inside this
            // subtree, then removes the subtree's GUIDs from the cache. Keys that were never
            // cached are ignored by Dictionary.Remove.
            List<EntityBase> entities = this.GatherEntities<EntityBase>(false, true);

            if (entities.Count() > 0)
            {
                foreach (var weakRef in entityCache.Values)
                {
                    if (weakRef.GetEntity() != null)
                        weakRef.GetEntity().referenceItems.RemoveAll(x => entities.Contains(x.Entity));
                }
            }

            foreach (EntityBase item in entities)
                entityCache.Remove(item.GuidAsString);
        }

        public static void ClearEntityCache()
        {
            // Back-reference lists are emptied before the dictionary is cleared, because only
            // cached entities are reachable from here.
            foreach (var weakRef in entityCache.Values)
            {
                var entity = weakRef.GetEntity();
                if (entity != null)
                    entity.referenceItems.Clear();
            }

            entityCache.Clear();
        }

        public void AddReferenceItem(EntityBase entity, EntityProperty property, string description = null)
        {
            // Referrers marked INotCacheable are not recorded, and each (entity, property) pair is
            // recorded at most once. A null or empty description is stored as an empty string.
            if (entity is INotCacheable)
                return;

            if (referenceItems.Any(x => x.Entity == entity && x.Property == property) == false)
                referenceItems.Add(new ReferencedItem(string.IsNullOrEmpty(description) ? string.Empty : description, entity, property));
        }

        public void RemoveReferenceItem(EntityBase entity, EntityProperty property)
        {
            // ToList snapshots the matches so that removal does not modify the list being
            // enumerated; every matching pair is removed.
            foreach (var item in referenceItems.Where(x => x.Entity == entity && x.Property == property).ToList())
                referenceItems.Remove(item);
        }

        public virtual List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> editableProperties = new List<PropertyEditInfo>();

            // The list comes from the class's ConfigToolFormat property metadata. Properties
            // without a PropertyType and the three base properties are skipped, the group defaults
            // to Misc and the label to the property name, and OnAddEditableProperty can veto each
            // entry.
            foreach (var item in EntityClass.GetEntityClass(GetType()).GetEntityProperties(SerializerFormats.ConfigToolFormat).Values)
            {
                if (item.PropertyType != null && item != GuidProperty && item != IgnoreInBinaryFormatsProperty && item != ExternalKeyProperty)
                {
                    PropertyEditInfo info = new PropertyEditInfo
                    {
                        IsAdvanced = item.IsAdvanced,
                        Ordinal    = item.DisplayOrdinal,
                        PropertyGroup = string.IsNullOrEmpty(item.Group) ? "Misc" : item.Group,
                        PropertyLabel = string.IsNullOrEmpty(item.Label) ? item.PropertyName : item.Label,
                        PropertyName = item.PropertyName,
                        PropertyType = item.PropertyType,
                        MinValue = item.MinValue,
                        MaxValue = item.MaxValue,
                        DecimalPlaces = item.DecimalPlaces,
                        EditMask = item.EditMask,
                        HelpText = item.HelpText
                    };

                    if (OnAddEditableProperty(info) == true)
                        editableProperties.Add(info);
                }               
            }
            
            return editableProperties;
        }

        protected virtual bool OnAddEditableProperty(PropertyEditInfo info) { return true; }

        protected object GetValue(EntityProperty property)
        {
            return GetValue<object>(property);
        }

        protected T GetValue<T>(EntityProperty property)
        {
            object returnVal; 
            // A stored non-null value is cast to T. Otherwise a value-typed property yields a new
            // default instance of its PropertyType, so GetValue<object> on an unset bool property
            // returns a boxed false rather than null. Any other unset property yields default(T).
            if (data.TryGetValue(property, out returnVal) == true && returnVal != null)
                return (T)returnVal;

            if (property.PropertyType != null && property.PropertyType.IsValueType)
                return (T)Activator.CreateInstance(property.PropertyType);

            return default(T);
        }

        protected void SetValue(EntityProperty property, object value, bool ignoreCacheMiss = false)
        {
            // Order matters here. Reference bookkeeping and the cache-miss check run before the
            // value is stored, so a throw leaves data unchanged. The store happens before
            // reparenting and notification, so handlers already see the new value.
            if (property == null)
                return;

            // The value is unboxed as a Guid, so this property accepts only Guid values.
            if (property is EntityGuidProperty)
                guidAsStringCached = ((Guid)value).ToString();

            object previousValue = null;
            data.TryGetValue(property, out previousValue);

            // An equal non-null previous value ends the call with no store or notification. A null
            // previous value always continues, even when the new value is also null.
            if (previousValue != null && previousValue.Equals(value))
                return;

            // Bookkeeping runs only while a cache exists, only for ICacheableReference properties,
            // and only on entities whose topmost ancestor is of RootModelType. It moves the
            // back-reference from the old target to the new one.
            if (entityCache.Count > 0 && property is ICacheableReference && GetParent(RootModelType, true).GetType() == RootModelType)
            {
                string previousValueGuid = previousValue as string;
                WeakEntityReference weakEntityRef = null;
                if (previousValueGuid != null && entityCache.TryGetValue(previousValueGuid, out weakEntityRef))
                    weakEntityRef.GetEntity()?.RemoveReferenceItem(this, property);

                string currentValueGuid = value as string;
                if (string.IsNullOrEmpty(currentValueGuid) == false)
                {
                    if (entityCache.TryGetValue(currentValueGuid, out weakEntityRef) == true)
                        weakEntityRef.GetEntity()?.AddReferenceItem(this, property);
                    else
                    {
                        // A miss throws only when the GUID is not the empty GUID, the property
                        // asks for a throw and the caller did not pass ignoreCacheMiss; otherwise
                        // the value is stored with no back-reference.
                        if (currentValueGuid != Guid.Empty.ToString() && (property as ICacheableReference).ThrowsOnCacheMiss && !ignoreCacheMiss)
                            throw new EntityCacheMissException("IxtaTix.Core.ObjectModel.SetValue(" + currentValueGuid + ") - GUID not found in Entity Cache");
                    }
                }
            }           

            if (property.SerializationType.HasFlag(SerializerFormats.ConfigToolFormat) && !property.IgnoreInChangeNotification && !IgnoreInChangeNotification && !SuspendChangeNotification)
                HasChanged = true;

            data[property] = value;
            // Every store invalidates the ordinal-sorted snapshot, which GetSortedData rebuilds on
            // its next use.
            sortedData = null;

            // resolve IEntityOwners
            IEntityOwner owner = value as IEntityOwner;
            // An owner object is told which entity and property hold it.
            if (owner != null)
            {
                owner.Owner = this;
                owner.OwnerEntityProperty = property;
            }

            // For entity-typed properties the old child is detached and the new one attached
            // through the Parent setter, which may move either subtree into or out of the cache.
            if (property.PropertyType.IsSubclassOf(typeof(EntityBase)) == true)
            {
                EntityBase previousValueItem = previousValue as EntityBase;
                EntityBase valueItem = value as EntityBase;

                // these were being set in the get[] methods,
                // and some getters have side effects when they are called.
                if (previousValueItem != null)
                    previousValueItem.Parent = null;

                if (valueItem != null)
                    valueItem.Parent = this;
            }

            // Raises PropertyChanged and records undo; it is skipped for suppressed entities or
            // properties but not for SuspendChangeNotification.
            if (!IgnoreInChangeNotification && !property.IgnoreInChangeNotification)
                NotifyPropertyChanged(property, value, previousValue);
        }

        /// <summary>
        /// Gives this entity, and recursively every entity held directly or inside an IList
        /// property value, a new GUID. String values in data, such as GUID references, are not
        /// rewritten.
        /// </summary>
        private void ResetGuid()
        {
            Guid = Guid.NewGuid();

            foreach (object item in data.Values)
            {
                IList list = item as IList;
                if (list != null)
                {
                    foreach (object listChild in list)
                    {
                        EntityBase listChildEntity = listChild as EntityBase;
                        if (listChildEntity != null)
                            listChildEntity.ResetGuid();
                    }
                }

                EntityBase entitychild = item as EntityBase;
                if(entitychild != null)
                    entitychild.ResetGuid();
            }
        }

        public EntityBase FindChildEntity(string searchKey)
        {
            // Searches this subtree for the entity whose GUID string equals searchKey. A cache hit
            // is accepted only if walking its Parent chain reaches this entity. Otherwise the
            // search falls back to a depth-first walk of data values in dictionary order and
            // returns the first match, or null.
            if (this.GuidAsString == searchKey)
                return this;

            EntityBase fromCache = FindInCache<EntityBase>(searchKey);
            if (fromCache != null)
            {
                for (EntityBase parent = fromCache; parent != null; parent = parent.Parent)
                {
                    if (parent == this)
                        return fromCache;
                }
            }

            foreach (object value in data.Values)
            {
                IList listItem = value as IList;
                EntityBase entityResult;
                if (listItem != null)
                {
                    foreach (object listChild in listItem)
                    {
                        EntityBase listChildEntity = listChild as EntityBase;
                        if (listChildEntity != null)
                        {
                            entityResult = listChildEntity.FindChildEntity(searchKey);
                            if (entityResult != null)
                                return entityResult;
                        }
                    }
                }

                EntityBase entityChild = value as EntityBase;
                if(entityChild != null)
                {
                    entityResult = entityChild.FindChildEntity(searchKey);
                    if(entityResult != null)
                        return entityResult;
                }
            }

            return null;
        }

        protected virtual void OnDelete() { }

        /// <summary>
        /// Deletes this entity (see IEntity.Delete).
        /// </summary>
        public void Delete()
        {
            ((IEntity)this).Delete();
        }

        #region IEntity Explicitly Implemented Methods 

        object IEntity.GetValue(EntityProperty property)
        {
            return GetValue(property);
        }

        void IEntity.SetValue(EntityProperty property, object value, bool ignoreCacheMiss)
        {
            SetValue(property, value, ignoreCacheMiss);
        }

        void IEntity.Delete()
        {
            // An entity whose parent is an ExportPackage is left untouched. Otherwise OnDelete
            // runs on this entity, and the parent link is cut through the setter, so the subtree
            // leaves the cache if it was under the root model. Then OnDelete runs on entities held
            // directly in IList property values. Deeper descendants and single entity-valued
            // properties get no call.
            Deleting = true;

            // Are we deleting the root?
            if (this.Parent is ExportPackage)
            {
                Deleting = false;
                return;
            }

            OnDelete();

            Parent = null;

            foreach (object item in data.Values)
            {
                IList listItem = item as IList;
                if (listItem != null)
                {
                    foreach (var listChild in listItem)
                    {
                        EntityBase listChildEntity = listChild as EntityBase;
                        if (listChildEntity != null)
                            listChildEntity.OnDelete();
                    }
                }
            }

            Deleting = false;

        }

        #endregion

        #region Serialization/Deserialization Methods

        public virtual void SerializationStarted(EntityDataSerializer serializer) { }
        public virtual void PrepareForSerialization(EntityDataSerializer entityDataSerializer, CancellationTokenSource cancellationTokenSource) { }
        public virtual void SerializationCompleted(EntityDataSerializer entityDataSerializer) { }
		public virtual void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element) {}
        public void Validate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            OnValidate(validationItems, cancellationTokenSource);
        }

        protected virtual void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null) { }

        public static void ValidateList(ValidationItemCollection validationItems, IEnumerable list)
        {
            // Each element must be an EntityBase. A null list throws, and items are validated
            // without a cancellation source.
            if (list == null)
                throw new ArgumentNullException("list");

            foreach (EntityBase item in list)
                item.Validate(validationItems);
        }
        #endregion

        #region INotifyPropertyChanged Support
        /// <summary>
        /// Backing delegate for the explicitly implemented PropertyChanged event, so handlers must
        /// subscribe through an INotifyPropertyChanged reference.
        /// </summary>
        event PropertyChangedEventHandler InternalPropertyChanged;

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { InternalPropertyChanged += value; }
            remove { InternalPropertyChanged -= value; }
        }

        public virtual void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            // Sets HasChanged under the same rule as SetValue. Only on a foreground thread does it
            // raise PropertyChanged and record undo. The undo command is recorded when an undo
            // manager is found up the tree and no undo is being replayed, and it is recorded
            // against reference or, if reference is null, against this entity.
            if (entityProperty == null)
                return;

            if (entityProperty.SerializationType.HasFlag(SerializerFormats.ConfigToolFormat) && !entityProperty.IgnoreInChangeNotification && !IgnoreInChangeNotification && !SuspendChangeNotification)
                HasChanged = true;

            if (Thread.CurrentThread.IsBackground == false)
            {
                RaiseNotifyPropertyChanged(entityProperty.PropertyName);

                // Track changes in the undo/redo list (if attached)
                IUndoManager parent = FindUndoManager();
                if (parent != null && parent.UndoManager != null && !parent.UndoManager.UndoInProgress)
                {
                    if (reference != null)
                        parent.UndoManager.AddPropertyChangeCommand(reference, entityProperty, value, previousValue);
                    else
                        parent.UndoManager.AddPropertyChangeCommand(this, entityProperty, value, previousValue);
                }
            }
            
        }

        protected void RaiseNotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling member's name when none is passed; background
            // threads raise nothing.
            if (InternalPropertyChanged != null && Thread.CurrentThread.IsBackground == false)
                InternalPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual IUndoManager FindUndoManager()
        {
            // Returns the nearest of this entity and its ancestors that implements IUndoManager,
            // or null.
            if (this is IUndoManager)
                return this as IUndoManager;

            if (Parent != null)
                return Parent.FindUndoManager();

            return null;
        }

        #endregion

        public bool IsChildOfType(Type type, out EntityBase parent)
        {
            // Checks this entity and then each ancestor for one whose runtime type is assignable
            // from type, meaning type is that class or derives from it. For example, an entity of
            // class Base matches typeof(Derived) when Derived derives from Base. The match is
            // returned through parent; otherwise parent is null and the result is false.
            if (GetType().IsAssignableFrom(type))
            {
                parent = this;
                return true;
            }

            if (Parent != null && Parent.GetType().IsAssignableFrom(type))
            {
                parent = Parent;
                return true;
            }

            if (Parent != null)
                return Parent.IsChildOfType(type, out parent);

            parent = null;
            return false;
        }

        #region Import/Export Methods

        public virtual void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // There is just no way to dynamically clear the GUID since its value cannot be changed once it has 
            // been created.  In most cases, we should be calling EntityBase.ResetGuid() instead of setting the
            // ExternalKey
            ExternalKey = null;
        }

        public virtual void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
        }

        public virtual void ReprocessImport(Dictionary<string, string> renamedItems)
        {
        }

        public Guid Guid
        {
            // Unset storage would read as Guid.Empty, but the constructor always assigns a value.
            // Writes go through SetValue, so GuidAsString stays in step.
            get { return GetValue<Guid>(GuidProperty); }
            set { SetValue(GuidProperty, value); }
        }

        public bool IgnoreInBinaryFormats
        {
            get { return GetValue<bool>(IgnoreInBinaryFormatsProperty); }
            set { SetValue(IgnoreInBinaryFormatsProperty, value); }
        }

        /// <summary>
        /// Defaults to the binary-format exclusion flag. When true, FindAllEntities skips the whole
        /// subtree.
        /// </summary>
        public virtual bool IgnoreInSearch { get { return IgnoreInBinaryFormats; } }

        #region IEntity Implementation
        public virtual int ObjectId { get; set; }

        public string GuidAsString
        {
            get { return guidAsStringCached; }
        }

        public string ExternalKey
        {
            get { return GetValue<string>(ExternalKeyProperty); }
            set { SetValue(ExternalKeyProperty, value); }
        }
        #endregion

        #endregion // End of Import/Export Methods 

        public List<EntityBase> GatherEntities()
        {
            List<EntityBase> entities = new List<EntityBase>();
            // Unlike GatherEntities<T>(), this passes serializedOnly as true, so flagged entities
            // and properties whose format is exactly ConfigToolFormat are left out.
            GetEntities(entities, typeof(EntityBase), true);
            return entities;
        }

        /// <summary>
        /// Every entity of type T in this subtree (this one included), serialized or not.
        /// </summary>
        public List<T> GatherEntities<T>() where T : EntityBase
        {
            return GatherEntities<T>(false);
        }

        public List<T> GatherEntities<T>(bool serializedOnly, bool cachableOnly = false) where T : EntityBase
        {
            List<T> entities = new List<T>();
            // Every collected item is already assignable to T, because GetEntities filters on
            // typeof(T), so the as cast never yields null.
            foreach (EntityBase item in GatherEntities(typeof(T), serializedOnly, cachableOnly))
                entities.Add(item as T);

            return entities;
        }

        /// <summary>
        /// Every entity of the given type in this subtree (this one included), serialized or not.
        /// </summary>
        public List<EntityBase> GatherEntities(Type type)
        {
            return GatherEntities(type, false);
        }

        public List<EntityBase> GatherEntities(Type type, bool serializedOnly, bool cachableOnly = false)
        {
            List<EntityBase> entities = new List<EntityBase>();
            GetEntities(entities, type, serializedOnly, cachableOnly);
            return entities;
        }

        private void GetEntities(List<EntityBase> entities, Type type, bool serializedOnly, bool cachableOnly = false)
        {
            // Pre-order depth-first walk. This entity is added when it is of type; a null type
            // adds nothing but still walks. Children are then visited in property Ordinal order
            // and in list order. With serializedOnly, a flagged entity prunes its whole subtree,
            // and with cachableOnly an INotCacheable entity does the same.
            if (serializedOnly == true && IgnoreInBinaryFormats == true)
                return;

            if (cachableOnly == true && this is INotCacheable)
                return;

            if (type != null && type.IsAssignableFrom(GetType()) == true)
                entities.Add(this);

            foreach (var item in GetSortedData())
            {
                // Only properties whose format is exactly ConfigToolFormat are skipped; a property
                // that also carries other format flags is still walked.
                if (item.Key.SerializationType == SerializerFormats.ConfigToolFormat && serializedOnly == true)
                    continue;

                IEntityOwner owner = item.Value as IEntityOwner;
                // In serialized walks, owner values flagged IgnoreInBinaryFormats are skipped.
                if (serializedOnly == true && owner != null && owner.IgnoreInBinaryFormats == true)
                    continue;

                IList list = item.Value as IList;
                if (list != null)
                {
                    foreach (object listChild in list)
                    {
                        EntityBase listChildEntity = listChild as EntityBase;
                        if (listChildEntity != null)
                            listChildEntity.GetEntities(entities, type, serializedOnly, cachableOnly);
                    }
                }

                EntityBase entityChild = item.Value as EntityBase;
                if (entityChild != null)
                    entityChild.GetEntities(entities, type, serializedOnly, cachableOnly);
            }
        }

        private KeyValuePair<EntityProperty, object>[] GetSortedData()
        {
            if (sortedData == null)
                sortedData = data.OrderBy(x => x.Key.Ordinal).ToArray();

            return sortedData;
        }

        public virtual T GetParent<T>() where T : EntityBase
        {
            return GetParent<T>(false);
        }

        public virtual T GetParent<T>(bool findTop) where T : EntityBase
        {
            // With findTop false, returns the nearest of this entity and its ancestors that is a
            // T. With findTop true, returns the topmost such entity, falling back to this entity
            // or null. Example: for Slot under Cage under Root, where Cage and Root are T, false
            // from Slot gives Cage and true gives Root.
            T rootMostParent = this as T;

            if (rootMostParent != null && findTop == false)
                return rootMostParent;

            // In the root-most entity parent, some parents and children are the same!            
            for (EntityBase parent = this.Parent; parent != null && parent.Parent != parent; parent = parent.Parent)
            {
                T parentCast = parent as T;

                if (parentCast != null && findTop == false)
                    return parentCast;

                if (parentCast != null)
                    rootMostParent = parentCast;
            }

            return rootMostParent;
        }

        public object GetParent(Type type, bool findTop)
        {
            // With findTop true the type is not consulted, and the result is the topmost ancestor,
            // or this entity when it has no parent; the Parent setter and SetValue use this to
            // test membership in the root model. With findTop false, it returns this entity when
            // it matches type, and otherwise the first parent the loop reaches.
            object rootMostParent = this;

            if (rootMostParent != null && findTop == false && type.IsAssignableFrom(rootMostParent.GetType()))
                return rootMostParent;

            // In the root-most entity parent, some parents and children are the same!            
            for (EntityBase parent = this.Parent; parent != null && parent.Parent != parent; parent = parent.Parent)
            {
                if (parent != null && findTop == false)
                    return parent;

                if (parent != null)
                    rootMostParent = parent;
            }

            return rootMostParent;
        }

        public List<ReferencedItem> FindReferencedEntities(EntityBase searchItem)
        {
            List<ReferencedItem> referencedItems = new List<ReferencedItem>();
            SearchForItem(referencedItems, searchItem);
            return referencedItems;
        }

        protected virtual void SearchForItem(List<ReferencedItem> referencedItemList, EntityBase searchItem)
        {
            // Answers from the back-reference list the cache keeps on searchItem rather than by
            // walking the tree, so results exist only for references recorded while the cache was
            // populated. Nothing is added when this entity is flagged IgnoreInBinaryFormats.
            Arg.ValidateNotNull("referencedItemList", referencedItemList);
            Arg.ValidateNotNull("searchItem", searchItem);

            if (IgnoreInBinaryFormats)
                return;

            referencedItemList.AddRange(searchItem.referenceItems);
        }

        /// <summary>
        /// Find Entity Location Description for access recall
        /// at the UUT Editor
        /// </summary>
        public virtual string GetEntityLocationDescription()
        {
            // Builds a backslash-separated path from the named ancestors down to this entity. The
            // entity's own segment, its name or else its type name, is used only when it has a
            // parent, and unnamed ancestors are skipped. Example: slot S1 in cage C2 under root
            // Model gives Model \ C2 \ S1. If no named ancestor contributes, the path equals the
            // entity's own segment and gets the Unknown Location prefix.
            EntityBase entityNode = this;
            string currentPath = string.Empty;

            // Cast slot entity
            if (entityNode.Parent != null)
            {
                currentPath = entityNode is IHasName ? ((IHasName)entityNode).Name : entityNode.GetType().Name;
            }

            // Cast cage entity
            while (entityNode.Parent != null)
            {
                currentPath = (entityNode.Parent is IHasName ? ((IHasName)entityNode.Parent).Name + " \\ " + currentPath : currentPath);
                entityNode = entityNode.Parent;
            }

            // Cast rootmodel entity
            if (currentPath.Equals(this is IHasName ? ((IHasName)this).Name : GetType().Name))
                currentPath = "Unknown Location \\ " + currentPath;

            return currentPath;
        }

        public virtual void FindAllEntities(List<EntityBase> searchList, string searchPattern)
        {
            // Case-insensitive substring match on Name, done after ToUpperInvariant. Null
            // arguments do nothing, an empty pattern matches every named entity, and an entity
            // with IgnoreInSearch hides its whole subtree. Matches are appended in pre-order,
            // visiting data in dictionary order.
            if (searchList == null)
                return;
            if (searchPattern == null)
                return;
            if (IgnoreInSearch)
                return;

            IHasName entityNameCast = this as IHasName;

            if (entityNameCast != null && entityNameCast.Name != null)
            {
                if (entityNameCast.Name.ToUpperInvariant().Contains(searchPattern.ToUpperInvariant()))
                {
                    searchList.Add(this);
                }
            }

            foreach (var item in data.Values)
            {
                IList list = item as IList;
                if (list != null)
                {
                    foreach (object listChild in list)
                    {
                        EntityBase listChildEntity = listChild as EntityBase;
                        if (listChildEntity != null)
                            listChildEntity.FindAllEntities(searchList, searchPattern);
                    }
                }

                EntityBase itemEntity = item as EntityBase;
                if (itemEntity != null)
                    itemEntity.FindAllEntities(searchList, searchPattern);
            }
        }

        protected static List<byte> PackValues(EntityDataSerializer serializer, IList items)
        {
            // For each entity, calls SerializationStarted, then writes its class BinaryIdentifier
            // via BitConverter in the machine's byte order. It then writes each property of the
            // serializer's format in Ordinal order, leaving out the Guid property. Every item must
            // be an EntityBase, and an entity without an EntityClass contributes no bytes.
            Arg.ValidateNotNull("serializer", serializer);
            Arg.ValidateNotNull("items", items);

            List<byte> list = new List<byte>();
            foreach (EntityBase entity in items)
            {
                entity.SerializationStarted(serializer);
                EntityClass entityClass = EntityClass.GetEntityClass(entity.GetType());
                if (entityClass != null)
                {
                    list.AddRange(BitConverter.GetBytes(entityClass.BinaryIdentifier));
                    foreach (EntityProperty property in entityClass.GetEntityProperties(serializer.Format).Values.OrderBy(n => n.Ordinal))
                    {
                        if (property == GuidProperty)
                        {
                            continue;
                        }

                        list.AddRange(property.GetByteValue(serializer, entity));
                    }
                }
            }

            return list;
        }
        public T Copy<T>() where T : EntityBase { return Copy<T>(true); }
        public T Copy<T>(bool resetKeys) where T : EntityBase
        {
            // Clones by serializing this entity in ConfigToolFormat and deserializing the result.
            // With resetKeys, the clone's entities get new GUIDs via ResetGuid, while GUID strings
            // stored as references keep their old values.
            EntityDataSerializer serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat);
            using (MemoryStream stream = serializer.SerializeEntity(this))
            {
                T newRootModel = serializer.DeserializeEntity<T>(stream);

                if (resetKeys)
                    newRootModel.ResetGuid();

                return newRootModel;
            }
        }

        public T CopyDeep<T>(bool resetKeys, bool cachable = true) where T : EntityBase
        {

            // Like Copy, but with resetKeys the GUIDs are rewritten in the serialized text before
            // deserializing, so references inside the copy follow the new GUIDs. Cachable is set
            // on the clone afterwards, so it governs only later Parent changes.
            EntityDataSerializer serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat);

            using (MemoryStream stream = serializer.SerializeEntity(this))
            {
                T newRootModel = default(T);

                if (resetKeys)
                {
                    // The bytes are decoded as UTF-8 for editing, while ModifyAllObjectKeys
                    // locates GUIDs by parsing the unmodified bytes as XML.
                    StringBuilder modifiedFileStringBuilder = new StringBuilder(System.Text.Encoding.UTF8.GetString(stream.ToArray()));
                    ModifyAllObjectKeys(stream.ToArray(), modifiedFileStringBuilder);
                    using (MemoryStream modifiedFileStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(modifiedFileStringBuilder.ToString())))
                    {
                        newRootModel = serializer.DeserializeEntity<T>(modifiedFileStream);
                    }
                }
                else
                {
                    newRootModel = serializer.DeserializeEntity<T>(stream);
                }
                newRootModel.Cachable = cachable;
                return newRootModel;
            }

        }

        public static void ModifyAllObjectKeys(byte[] file, StringBuilder modifiedFile)
        {

            // Every Guid attribute and every element named Guid gets a fresh GUID, and each
            // GUID-shaped run in the text equal to its old value is replaced, so references
            // elsewhere in the file move with the entity. GUID text that matches no such attribute
            // or element keeps its value, so references to entities outside the copy stay intact.
            // Matches are found once against the original text. In-place replacement keeps later
            // indexes valid, because Guid.ToString yields 36 characters, the pattern's exact match
            // length.
            MatchCollection matchCollection = Regex.Matches(modifiedFile.ToString(), @"[a-zA-Z0-9]{8}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{12}", RegexOptions.Compiled);

            using (MemoryStream memoryStream = new MemoryStream(file))
            {
                XDocument xDocument = XDocument.Load(memoryStream);

                foreach (var element in xDocument.Root.DescendantsAndSelf())
                {

                    XAttribute guidAttribute = element.Attribute(XName.Get("Guid"));
                    if (guidAttribute != null)
                    {
                        Guid newGuid = Guid.NewGuid();
                        string newGuidString = newGuid.ToString();

                        foreach (Match match in matchCollection)
                        {
                            // If two elements carry the same old GUID, the first replaces every
                            // occurrence; the second then finds only new text in each span and
                            // changes nothing.
                            if (guidAttribute.Value == match.Value)
                            {
                                modifiedFile.Replace(match.Value, newGuidString, match.Index, match.Length);
                            }
                        }
                    }
                    else if (element.Name.LocalName.Equals("Guid"))
                    {
                        Guid newGuid = Guid.NewGuid();
                        string newGuidString = newGuid.ToString();

                        foreach (Match match in matchCollection)
                        {
                            if (element.Value == match.Value)
                            {
                                modifiedFile.Replace(match.Value, newGuidString, match.Index, match.Length);
                            }
                        }
                    }

                }

            }

        }
    }

}
