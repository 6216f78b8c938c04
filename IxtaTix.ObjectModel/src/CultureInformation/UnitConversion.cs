/*
 * Defines a conversion from its parent unit to a target unit as y = (x + PreAdd) * Multiplier +
 * PostAdd, and keeps a matching inverse conversion on the target unit. When PreAdd, Multiplier,
 * PostAdd or ToUnitGuid change, NotifyPropertyChanged calls CreateOrUpdateInverseConversion. That
 * method finds or creates the conversion on the target unit that points back at the parent and
 * fills it with inverted values. Deleting a conversion removes its inverse. A static flag, shared
 * by all instances, suppresses this handling while an inverse is being edited, so the two
 * conversions do not keep updating each other.
 */
using System;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.CultureInformation
{
    public class UnitConversion : EntityBase
    {
        public static readonly EntityClass UnitConversionClass = new EntityClass("UnitConversion")
                                                                       {
                                                                           LegacyName = "Unit Conversions"
                                                                       };

        #region Entity Properties

        public static readonly EntityProperty ToUnitGuidProperty =
            new EntityProperty(102, "ToUnitGuid");

        public static readonly EntityProperty
            PreAddProperty = new EntityProperty(103, "PreAdd");

        public static readonly EntityProperty MultiplierProperty =
            new EntityProperty(104, "Multiplier");

        public static readonly EntityProperty
            PostAddProperty = new EntityProperty(105, "PostAdd");

        public static readonly EntityProperty
            CommentProperty = new EntityProperty(106, "Comment");

        public static readonly EntityProperty
            ReadOnlyProperty = new EntityProperty(107, "ReadOnly");

        public UnitConversion()
        {
            // Starts at 1, so a new conversion passes values through unchanged and 1 / Multiplier
            // is defined.
            Multiplier = 1;
        }
        #endregion

        #region Public Properties

        public string ToUnitGuid
        {
            get
            {
                return GetValue<string>(ToUnitGuidProperty);
            }

            set
            {
                SetValue(ToUnitGuidProperty, value);
            }
        }


        public Unit ToUnit
        {
            // Resolved on every read by searching the current configuration's units, and null when
            // ToUnitGuid matches none. Assigning null is ignored.
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(u => u.GuidAsString == ToUnitGuid).FirstOrDefault(); }
            set 
            {
                if (value != null)
                {
                    ToUnitGuid = value.GuidAsString;
                }
            }
        }

        public string UnitValue
        {
            get
            {
                return ToUnit == null ? string.Empty : ToUnit.GuidAsString;
            }
            set
            {
                // An assigned guid that matches no unit leaves ToUnit unchanged.
                foreach(Unit unit in ConfigurationService.CurrentConfiguration.CultureConfiguration.Units)
                {
                    if(unit.GuidAsString == value)
                    {
                        ToUnit = unit;
                        return;
                    }
                }
            }
        }


        public float PreAdd
        {
            get
            {
                return GetValue<float>(PreAddProperty);
            }

            set
            {
                SetValue(PreAddProperty, value);
            }
        }


        public float Multiplier
        {
            get
            {
                return GetValue<float>(MultiplierProperty);
            }

            set
            {
                // Zero is silently ignored, which keeps the multiplier nonzero so the inverse's 1
                // / Multiplier stays finite.
                if (value != 0)
                {
                    SetValue(MultiplierProperty, value);
                }
            }
        }

        /// <summary>
        /// Moves the pre-add after the multiplication. PreAdd 2, Multiplier 3 and PostAdd 1 give 7,
        /// so Convert(5) = 15 + 7 = 22, the same as (5 + 2) * 3 + 1.
        /// </summary>
        public float PreMultipliedAdd { get { return this.PreAdd * this.Multiplier + this.PostAdd; } }


        public float PostAdd
        {

            get
            {
                return GetValue<float>(PostAddProperty);
            }

            set
            {
                SetValue(PostAddProperty, value);
            }
        }


        public string Comment
        {

            get
            {
                return GetValue<string>(CommentProperty);
            }

            set
            {
                SetValue(CommentProperty, value);
            }
        }


        public bool ReadOnly
        {
            get
            {
                return GetValue<bool>(ReadOnlyProperty);
            }

            set
            {
                SetValue(ReadOnlyProperty, value);
            }
        }  
        #endregion

        public double Convert(double value)
        {
            return (value * Multiplier) + PreMultipliedAdd;
        }

        /// <summary>
        /// Static, so while one instance edits or removes an inverse, change handling is suspended
        /// for every UnitConversion.
        /// </summary>
        private static bool ignoreChangeNotifications = false;
        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);
            // Changes to Comment and ReadOnly do not touch the inverse.
            if (entityProperty == PreAddProperty || entityProperty == MultiplierProperty || entityProperty == PostAddProperty || entityProperty == ToUnitGuidProperty)
            {
                if (!ignoreChangeNotifications)
                {
                    CreateOrUpdateInverseConversion(entityProperty, value, previousValue);
                }
            }

        }

        private void CreateOrUpdateInverseConversion(EntityProperty changedProperty, object currentValue, object previousValue)
        {
            if (ConfigurationService.CurrentConfiguration == null || ConfigurationService.CurrentConfiguration.CultureConfiguration == null)
            {
                return;
            }

            // On a retarget, previousValue holds the old target guid, so the inverse on the old
            // unit is removed before one is made on the new unit.
            if(changedProperty == ToUnitGuidProperty)
            {
                if(previousValue != null && Parent != null)
                {
                    RemoveInverseConversion(previousValue.ToString());
                }
            }

            Unit unit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(n => n.GuidAsString == ToUnitGuid).FirstOrDefault();
            if (unit != null && Parent != null)
            {
                // Set before the inverse is created so that its constructor and the three
                // assignments below do not start inverse handling of their own.
                ignoreChangeNotifications = true;
                UnitConversion conversion = unit.Conversions.Where(n => n.ToUnitGuid == Parent.GuidAsString).FirstOrDefault();
                if (conversion == null)
                {
                    conversion = new UnitConversion { ToUnitGuid = Parent.GuidAsString };
                    unit.Conversions.Add(conversion);
                }

                // Inverts y = (x + PreAdd) * M + PostAdd into x = (y - PostAdd) / M - PreAdd. For
                // example, PreAdd 0, Multiplier 1.8 and PostAdd 32 map 100 to 212. The inverse
                // gets PreAdd -32, Multiplier 0.5555555556 and PostAdd 0, which maps 212 back to
                // 100.
                conversion.PreAdd = -1 * PostAdd;
                conversion.Multiplier = (float)Math.Round(1 / Multiplier, 10);
                conversion.PostAdd = -1 * PreAdd;
                ignoreChangeNotifications = false;
            }

        }

        private void RemoveInverseConversion(string toUnitGuid)
        {
            Unit toUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(n => n.GuidAsString == toUnitGuid).FirstOrDefault();
            if (toUnit != null)
            {
                // Finds the conversion on the old target unit that points back at this
                // conversion's parent.
                UnitConversion conversion = toUnit.Conversions.Where(n => n.ToUnitGuid == Parent.GuidAsString).FirstOrDefault();
                if(conversion != null)
                {
                    ignoreChangeNotifications = true;
                    toUnit.Conversions.Remove(conversion);
                    ignoreChangeNotifications = false;
                }
            }
        }

        public string GetToUnitAbbr(System.Collections.Generic.IEnumerable<Unit> unitCollection)
        {
            // Returns null when no unit in the given collection matches.
            return unitCollection.Where(n => n.GuidAsString == ToUnitGuid).Select(n => n.UnitAbbr).FirstOrDefault();
        }

        protected override void OnDelete()
        {
            base.OnDelete();
            // Skipped while the flag is set, so a delete that happens during inverse handling does
            // not remove its partner in turn.
            if(!ignoreChangeNotifications)
            {
                RemoveInverseConversion(ToUnitGuid);
            }
        }
    }
}
