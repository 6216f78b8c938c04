/*
 * Shows whether the selected entities belong to a page view's gauge list and lets the property
 * editor change that. The getter returns a tri-state value, true or false when all entities agree
 * and null when they differ. The setter rewrites the PageView.Gauges entries for every entity and
 * mirrors the choice into SimulationVisible on screen objects. It then raises one change
 * notification through the first entity.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	public class PageViewPropertyInfo : PropertyEditInfo
	{
		public override object PropertyValue
		{
			get
			{
				// The starting value is the first entity's membership, and the loop below compares
				// every other entity against it.
				Boolean? propertyValue = false;

				foreach (var xx in PageView.Gauges.ToArray())
				{
					if (xx.GaugeId == base.Entities[0].GuidAsString)
						propertyValue = true;
				}

				foreach (EntityBase entity in base.Entities)
				{
					bool fsSelected = false;

					foreach (var xx in PageView.Gauges.ToArray())
					{
						if (xx.GaugeId == entity.GuidAsString)
							fsSelected = true;
					}

					// Once any entity's membership differs from the current value, the result
					// becomes null and stays null. For example, with the first entity listed and
					// the second not, the getter returns null, which is the mixed state.
					if (propertyValue != null && (bool)propertyValue != fsSelected)
						propertyValue = null;
				}
				return propertyValue;
			}

			set
			{
				if (((bool)value))
				{
					foreach (EntityBase entity in base.Entities)
					{
						// Matching entries are removed before the add, so each entity ends with a
						// single GaugeView even if it was listed more than once.
						foreach (var xx in PageView.Gauges.ToArray())
						{
							if (xx.GaugeId == entity.GuidAsString)
								PageView.Gauges.Remove(xx);
						}

						PageView.Gauges.Add(new GaugeView() { GaugeId = entity.GuidAsString });
					}
				}
				else
				{
					foreach (EntityBase entity in base.Entities)
					{
						foreach (var xx in PageView.Gauges.ToArray())
						{
							if (xx.GaugeId == entity.GuidAsString)
								PageView.Gauges.Remove(xx);
						}
					}
				}

				foreach (EntityBase entity in base.Entities)
				{
					ScreenObject so = entity as ScreenObject;
					if (so != null)
						so.SimulationVisible = ((bool)value);
				}

				if (base.Entities.Count > 0)
				{
					// Only the first entity raises the notification, and the same value is passed
					// as both the old and the new value.
					base.Entities[0].NotifyPropertyChanged(PageView.GaugesProperty, value, value, null);
				}
			}
		}

		public PageViewPropertyInfo()
		{
		}


		public PageView PageView { get; set; }
	}
}
