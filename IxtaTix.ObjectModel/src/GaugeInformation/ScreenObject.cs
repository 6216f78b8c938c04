/*
 * Base type for objects shown on gauge screens. Its drawing, font, image and string hooks default
 * to doing nothing or returning empty results. It adds one "(Show In View)" boolean property for
 * each page view of its layer that shows its page. On delete, it removes its gauge entries from
 * those page views. It can re-add saved items to their lists for undo. Objects are ordered by
 * Guid, and static helpers pick the day or night color or image based on the DrawingMode Day flag.
 */
using Newtonsoft.Json;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	public abstract class ScreenObject : EntityBase, IComparable<ScreenObject>, IUndoRestore
	{
		private bool _notify;

		public virtual string TypeDescription => "GaugeAppObject";
		public List<KeyValuePair<System.Collections.IList, object>> UndoData => this.undoData;
		/// <summary>
		/// Each read returns a new empty list, so adding to the result changes nothing stored.
		/// </summary>
		public virtual List<ImageInstance> Images => new List<ImageInstance>();
		public virtual List<StringInstanceSet> Strings => new List<StringInstanceSet>();
		public bool SupportsTouch
		{
			get;
			set;
		}
		public virtual string DisplayName
		{
			get { return string.Empty; }
			set { }
		}

		public string NameIdentifier
		{
			get
			{
				// Builds a script identifier from DisplayName, which is empty in this base, and
				// uses "NULL" when CreateIdentifier returns null.
				var val = Script.CreateIdentifier(this.DisplayName);
				return val ?? "NULL";
			}
		}

		protected bool Notify { get => _notify; set => _notify = value; }
		public virtual bool SimulationVisible { get; set; }
		protected ScreenObject()
		{
			this.SimulationVisible = true;
		}

		public override List<PropertyEditInfo> GetEditableProperties()
		{
			List<PropertyEditInfo> result = base.GetEditableProperties();
			Layer layer = GetParent<Layer>();
			Page page = GetParent<Page>();

			if (layer != null || page != null)
			{
				// A Page uses its own GUID, and any other object uses its parent page's GUID.
				// Views are offered only for a Page or an object whose direct parent is a Page.
				string pageId = string.Empty;
				if (this is Page)
				{
					pageId = GuidAsString;
				}
				else
				{
					pageId = page.GuidAsString;
				}
				if (Parent is Page || this is Page)
				{
					foreach (var p in layer.PageViews)
					{
						// Adds one boolean entry, labelled with the view name and named "Name:",
						// for each view of the layer that points at this page.
						if (p.Page == pageId)
						{
							result.Add(new PageViewPropertyInfo()
							{
								PropertyName = $"{p.Name}:",
								PropertyLabel = p.Name,
								PropertyGroup = "(Show In View)",
								PropertyType = typeof(bool),
								PageView = p,
								HelpText = "Show and Hide this object as part of this view."
							});
						}

					}
				}
			}
			return result;
		}

		public virtual void GenerateDrawingPrimitives(DrawingMode mode, int currentFrame)
		{

		}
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
		protected override void OnDelete()
		{
			base.OnDelete();

			// Only layers whose LayerIndex matches the parent page's are searched. Each view's
			// gauges are copied with ToArray first, so Remove can run during the loop.
			if (this.ParentPage != null)
			{
				foreach (var layer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
				{
					if (layer.LayerIndex == this.ParentPage.LayerIndex)
					{
						foreach (var pageView in layer.PageViews)
						{
							foreach (var gauge in pageView.Gauges.ToArray())
							{
								if (gauge.GaugeId == GuidAsString)
								{
									pageView.Gauges.Remove(gauge);
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Each pair holds a list and the item to put back into it. Pairs with a null list are
		/// skipped, and clearing afterwards means a second call adds nothing.
		/// </summary>
		public void RestoreUndoInfo()
		{
			foreach (var d in undoData)
			{
				if (d.Key != null)
				{
					_ = d.Key.Add(d.Value);
				}
			}
			this.undoData.Clear();
		}
		public virtual Page ParentPage { get { return GetParent<Page>(); } }
		public virtual IEnumerable<ScreenPrimitive> GetDrawingPrimitives()
		{
			return null;
		}

		public int CompareTo(ScreenObject other)
		{
			// Orders by Guid, and a null argument throws ArgumentNullException.
			return other == null ? throw new ArgumentNullException(nameof(other)) : Guid.CompareTo(other.Guid);
		}
		public virtual void AddFonts(FontsList fonts)
		{ }
		public static Color GetColor(DrawingMode drawingMode, Color activeDay, Color activeNight)
		{
			// Only the Day bit is tested, so any mode without it, combined flags included, selects
			// the night color.
			if ((drawingMode & DrawingMode.Day) == DrawingMode.Day)
			{
				return activeDay;
			}
			else
			{
				return activeNight;
			}
		}
		public static ImageInstance GetImage(DrawingMode drawingMode, ImageInstance activeDay, ImageInstance activeNight)
		{
			if ((drawingMode & DrawingMode.Day) == DrawingMode.Day)
			{
				// ImageInstance.Empty is turned into null, so callers only need to check for null.
				return activeDay != ImageInstance.Empty ? activeDay : null;
			}
			else
			{
				return activeNight != ImageInstance.Empty ? activeNight : null;
			}
		}
		private List<KeyValuePair<System.Collections.IList, object>> undoData = new List<KeyValuePair<System.Collections.IList, object>>();
	}
}
