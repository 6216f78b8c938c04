using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Base class for all of the AppObjects, all AppObjects are EntityBase elements that expose
    /// the EntityProperty collection, which provides high speed serialization and deserialization with
    /// the backing database.
    /// </summary>
    public abstract class GaugeAppObject : EntityBase, IComparable<GaugeAppObject>, IUndoRestore
    {
        /// <summary>
        /// Backing field for Notify; the shown code only reads and writes it through that property
        /// and never acts on it here.
        /// </summary>
        private bool _notify;

        /// <summary>
        /// Gets the type description.
        /// </summary>
        /// <value>The type description.</value>
        public virtual string TypeDescription => "GaugeAppObject";

        /// <summary>
        /// Gets the removed items from undo.
        /// </summary>
        /// <value>The removed items from undo.</value>
        public List<KeyValuePair<IList, object>> UndoData { get => undoData; }

        /// <summary>
        /// Gets the images.
        /// </summary>
        /// <value>The images.</value>
        public virtual List<ImageInstance> Images => new List<ImageInstance>();

        /// <summary>
        /// Gets the strings.
        /// </summary>
        /// <value>The strings.</value>
        public virtual List<StringInstanceSet> Strings => new List<StringInstanceSet>();

        /// <summary>
        /// Supports the touch operation on this gauge.  
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports touch]; otherwise, <c>false</c>.
        /// </value>
        public bool SupportsTouch { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the display. The displayname is what is configurable by the user at runtime.  This name must be 
        /// unique among all peers (Objects with same parent).
        /// </summary>
        /// <value>The display.</value>
        public virtual string DisplayName 
        {
            // The base object has no display name, so the getter always yields an empty string and
            // the setter discards the value; derived types that need a name must override both.
            get => string.Empty;
            set { }
        }

        /// <summary>
        /// Gets the name identifier.  This is a valid identifier name and should be used 
        /// instead of DisplayName for determing a valid identifier (no whitespace, nor special characters).
        /// </summary>
        /// <value>The name identifier.</value>
        public string NameIdentifier
        {
            // The fallback "NULL" is used whenever the identifier helper returns null, so callers
            // always get a non-null string.
            get => Script.CreateIdentifier(DisplayName) ?? "NULL";
        }

        /// <summary>
        /// Gets or sets a value indicating whether changes are to be sent.
        /// </summary>
        /// <value><c>true</c> if notify; otherwise, <c>false</c>.</value>
        protected bool Notify
        {
            get => _notify;
            set => _notify = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this object should be visible on screen.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [simulation visible]; otherwise, <c>false</c>.
        /// </value>
        public virtual bool SimulationVisible { get; set; }

        /// <summary>
        /// Each entry pairs a list with the item that was taken out of it, so RestoreUndoInfo can
        /// put the item back into the same list.
        /// </summary>
        private List<KeyValuePair<IList, object>> undoData = new List<KeyValuePair<IList, object>>();

        /// <summary>
        /// Prevents a default instance of the <see cref="GaugeAppObject"/> class from being created.
        /// </summary>
        protected GaugeAppObject()
        {
            // New objects start visible in simulation until something turns them off.
            SimulationVisible = true;
        }

        /// <summary>
        /// Adds one "(Show In View)" boolean property for each page view that belongs to this
        /// object's page, so the user can show or hide the object per view.
        /// </summary>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> results = base.GetEditableProperties();

            Layer layerParent = this.GetParent<Layer>();
            Page pageParent = this.GetParent<Page>();

            if (layerParent != null || pageParent != null)
            {
                // For a page the views are matched against its own guid; for anything else they
                // are matched against the guid of the enclosing page.
                string guid = string.Empty;
                if (this is Page)
                {
                    guid = GuidAsString;
                }
                else if (pageParent != null)
                {
                    guid = pageParent.GuidAsString;
                }

                // Only pages and objects placed directly on a page get view toggles; objects
                // nested deeper receive none.
                if (Parent is Page || this is Page)
                {
                    // This loop reads layerParent, so it relies on a Layer being found above the
                    // object whenever this branch is reached.
                    foreach (PageView item in layerParent.PageViews)
                    {
                        if (item.Page == guid)
                        {
                            results.Add(new PageViewPropertyInfo()
                            {
                                PropertyName = item.Name + ":",
                                PropertyLabel = item.Name,
                                PropertyGroup = "(Show In View)",
                                PropertyType = typeof(bool),
                                PageView = item,
                                HelpText = "Show and Hide this object as part of this view."
                            });
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// A null info is refused here with false rather than passed on to the base class.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null)
            {
                return false;
            }

            return base.OnAddEditableProperty(info);
        }


        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
        }

        /// <summary>
        /// After the base delete, removes every reference to this object's guid from the page views
        /// of the layer whose index matches the parent page.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();

            if (ParentPage != null)
            {
                foreach (var item in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    if (item.LayerIndex == ParentPage.LayerIndex)
                    {
                        foreach (var item2 in item.PageViews)
                        {
                            // ToArray takes a snapshot so the Gauges list can be changed inside
                            // the loop without breaking the enumeration.
                            foreach (var item3 in item2.Gauges.ToArray())
                            {
                                if (item3.GaugeId == GuidAsString)
                                {
                                    item2.Gauges.Remove(item3);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores the undo information.
        /// </summary>
        public void RestoreUndoInfo()
        {
            // Re-adds each removed item to the list it came from. Entries with a null list are
            // skipped, and the log is cleared afterwards so the same restore is never applied
            // twice.
            foreach (var item in undoData)
            {
                if (item.Key != null)
                {
                    item.Key.Add(item.Value);
                }
            }

            undoData.Clear();
        }

        /// <summary>
        /// Gets the parent page.
        /// </summary>
        /// <value>The parent page.</value>
        public virtual Page ParentPage 
        { 
             get => this.GetParent<Page>(); 
        }

        /// <summary>
        /// Gets the drawing primitives for this GaugeApponject.
        /// </summary>
        /// <returns>ScreenPrimitive</returns>
        public virtual IEnumerable<ScreenPrimitive> GetDrawingPrimitives()
        {
            // The base object draws nothing and returns null rather than an empty sequence, so
            // callers must check for null.
            return null;
        }

        #region IComparable<GaugeAppObject> Members

        /// <summary>
        /// Compares the current object with another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>A value that indicates the relative order of the objects being compared. The return value is less than zero if this is less than <paramref name="other">other</paramref>, zero if this is equal to other, or greater than zero if this is greater than other.</returns>
        public int CompareTo(GaugeAppObject other)
        {
            // A null argument throws instead of sorting first, so lists that contain null entries
            // cannot be sorted.
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Ordering is by Guid alone, so the sort order has nothing to do with display names or
            // screen position.
            return Guid.CompareTo(other.Guid);
        }

        #endregion

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            return DisplayName;
        }

        public virtual void AddFonts(CultureInformation.FontsList fonts)
        {
        }
    }
}
