/*
 * Models a menu entry that edits a numeric program variable in steps, and the range settings it
 * steps with. MenuDataItemEditVariable owns a collection of MenuDataVariableItem ranges; the
 * current value of a selector variable picks the active range in GetCurrentSelector, which falls
 * back to the first range. Each range turns its Min, Max, Increment and Unit into converted limits
 * and IF equations in GenerateExpressions, which its property setters and serialization rerun.
 * Moving left or down evaluates one of those equations and writes the result into the mapped
 * variable's InitialValue. For the large and small device formats, the ranges are flattened into
 * one byte array that exists only between SerializationStarted and SerializationCompleted.
 */
namespace IxtaTix.ObjectModel.GaugeInformation
{
    using LanbeTro.Core;
    using IxtaTix.ObjectModel;
    using IxtaTix.ObjectModel.CultureInformation;
    using IxtaTix.ObjectModel.Framework;
    using IxtaTix.ObjectModel.Framework.ExpressionEngine;
    using IxtaTix.ObjectModel.Programming;
    using IxtaTix.ObjectModel.Programming.ActivityProgramming;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Xml.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// Menu item that edits the variable named by MappedVariable, using one of several ranges
    /// chosen by VariableDataSelector, and can raise events when the menu is entered or left.
    /// </summary>
    public class MenuDataItemEditVariable : MenuDataItemEditVariableBase
    {
        public static readonly EntityClass MenuDataItemClass = new EntityClass
            (
                "MenuDataItemEditVariable"
            );

        public static readonly VariableMappingProperty VariableDataSelectorProperty =
                new VariableMappingProperty
                (
                    208,
                    "VariableDataSelector"
                );

        public static readonly EntityProperty VariableDataProperty =
                new EntityProperty
                (
                    209,
                    "VariableData",
                    SerializerFormats.ConfigToolFormat
                );

        public static readonly EntityProperty VariableDataPackedProperty =
                new EntityProperty
                (
                    210,
                    "VariableDataPacked",
                    SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
                );

        /// <summary>
        /// Event mapping raised when this menu item is entered; the FireOnEnter getter supplies its
        /// default group and event names.
        /// </summary>
        public static readonly EventMappingProperty FireOnEnterProperty =
                new EventMappingProperty
                (
                    211,
                    "FireOnEnter"
                );

        public static readonly EventMappingProperty FireOnLeaveProperty =
                new EventMappingProperty
                (
                    212,
                    "FireOnLeave"
                );

        public static readonly EntityProperty DisplayStyleProperty =
            new EntityProperty
               (
                   213,
                   "DisplayStyle",
                   SerializerFormats.ConfigToolFormat
               );

        /// <summary>
        /// Every read stamps the default group and event names onto the stored mapping before
        /// returning it. This means the defaults are present even on a mapping that was
        /// deserialized without them.
        /// </summary>
        public EventMappingEntitySingle FireOnEnter
        {
            get
            {
                EventMappingEntitySingle variable = GetValue<EventMappingEntitySingle>(FireOnEnterProperty);
                variable.DefaultGroupName = "Menu Items";
                variable.DefaultEventName = "Menu Entered";
                return variable;
            }
            set
            {
                SetValue(FireOnEnterProperty, value);
            }
        }

        /// <summary>
        /// Works like FireOnEnter, but the default event name marks leaving the menu item instead
        /// of entering it.
        /// </summary>
        public EventMappingEntitySingle FireOnLeave
        {
            get
            {
                EventMappingEntitySingle variable = GetValue<EventMappingEntitySingle>(FireOnLeaveProperty);
                variable.DefaultGroupName = "Menu Items";
                variable.DefaultEventName = "Menu Left";
                return variable;
            }
            set
            {
                SetValue(FireOnLeaveProperty, value);
            }
        }
        /// <summary>
        /// Used to define a variable that will show the current selector.  
        /// In most cases this won't be used.
        /// </summary>
        public VariableMappingEntityBaseSingle VariableDataSelector
        {
            get
            {
                // The stored value can be null after deserialization until DeserializationComplete
                // replaces it, so the defaults are only applied to an existing mapping.
                VariableMappingEntityBaseSingle variable = GetValue<VariableMappingEntityBaseSingle>(VariableDataSelectorProperty);
                if (variable != null)
                {
                    variable.DefaultGroupName = "Menu Items";
                    variable.DefaultVariableName = "Menu Selector Variable";
                }
                return variable;
            }
            set
            {
                SetValue(VariableDataSelectorProperty, value);
            }
        }

        /// <summary>
        /// Used to hold information about increment decrement values and max min values for this item.
        /// </summary>
        public EntityCollection<MenuDataVariableItem> VariableData
        {
            get
            {
                return GetValue<EntityCollection<MenuDataVariableItem>>(VariableDataProperty);
            }
            set
            {
                SetValue(VariableDataProperty, value);
            }
        }

        /// <summary>
        /// Used to hold packed values for menu data settings.
        /// </summary>
        public Byte[] VariableDataPacked
        {
            get
            {
                return GetValue<byte[]>(VariableDataPackedProperty);
            }
            set
            {
                SetValue(VariableDataPackedProperty, value);
            }
        }

        /// <summary>
        /// Holds the type of display style options for this item
        /// </summary>
        public DisplayStyleType DisplayStyle
        {
            get
            {
                return GetValue<DisplayStyleType>(DisplayStyleProperty);
            }
            set
            {
                SetValue(DisplayStyleProperty, value);
            }
        }

        /// <summary>
        /// Constructor to instantiate this object.
        /// </summary>
        public MenuDataItemEditVariable()
        {
            // The defaults give the item a selector mapping and exactly one range with SelectorID
            // 0. This keeps VariableData[0] valid for GetCurrentSelector and gives OnValidate a
            // selector to check against.
            VariableDataSelector = new VariableMappingEntityBaseSingle();
            VariableData = new EntityCollection<MenuDataVariableItem>();
            VariableData.Add(new MenuDataVariableItem() { SelectorID = 0 });
            FireOnEnter = new EventMappingEntitySingle();
            FireOnLeave = new EventMappingEntitySingle();
        }

        /// <summary>
        /// Runs after deserialization is complete and ensures we have the information we need here.
        /// </summary>
        /// <param name="entityDataSerializer">Object that performs the deserialization.</param>
        /// <param name="element">XML we are converting to an entity.</param>
        public override void DeserializationComplete(
            EntityDataSerializer entityDataSerializer,
            XElement element)
        {
            // The base class restores the stored properties first. Only after that can a missing
            // selector be detected.
            base.DeserializationComplete(entityDataSerializer, element);
            // Serialized data may carry no selector. Replacing it with an empty mapping lets
            // OnValidate and GetCurrentSelector dereference VariableDataSelector without a null
            // check.
            if (VariableDataSelector == null)
            {
                VariableDataSelector = new VariableMappingEntityBaseSingle();
            }
        }

        /// <summary>
        /// Performs the delete when an item is deleted using the delete feature.
        /// </summary>
        protected override void OnDelete()
        {
            // The selector mapping belongs to this menu item, so it is deleted together with it.
            base.OnDelete();
            if (VariableDataSelector != null)
            {
                ((IEntity)VariableDataSelector).Delete();
            }
        }


        /// <summary>
        /// Used to process all variable items that may be using compact serialized data.
        /// </summary>
        /// <param name="serializer">Serializer information for the conversion.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // Packing only happens for the large and small device formats. SerializationCompleted
            // clears the packed value again, so it is only populated for the length of one
            // serialization pass.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // done this way due to the fact that this could be changed in the UI.
                // we need to make sure we have the data right before going custom.
                List<byte> retData = new List<byte>();
                // Each range is serialized in collection order, and its bytes are appended to the
                // same buffer.
                foreach (MenuDataVariableItem item in VariableData)
                {
                    // For device formats the item's own SerializationStarted regenerates its
                    // expressions and converted values, so the bytes read below reflect its
                    // current Min, Max, Increment and Unit.
                    item.SerializationStarted(serializer);
                    EntityClass currentEntityClass = EntityClass.GetEntityClass(item.GetType());
                    if (currentEntityClass != null)
                    {
                        // Sorting by Ordinal fixes the byte layout of each range independently of
                        // dictionary order. The property set comes from GetEntityProperties for
                        // the serializer's format.
                        foreach (EntityProperty property in currentEntityClass.GetEntityProperties(serializer.Format).Values.OrderBy(n => n.Ordinal))
                        {
                            // The entity Guid is left out of the packed bytes.
                            if (property != EntityBase.GuidProperty)
                            {
                                if (property is ExpressionEntityProperty exProp)
                                {
                                    byte[] val = property.GetByteValue(serializer, item);
                                    retData.AddRange(val);
                                }
                                else if (property == MenuDataVariableItem.DecimalPlacesProperty)
                                {
                                    // Decimal places take exactly one byte. Convert.ToByte throws
                                    // OverflowException for values below 0 or above 255, so such a
                                    // value stops serialization.
                                    retData.Add(Convert.ToByte(item.DecimalPlaces));
                                }
                                else
                                {
                                    retData.AddRange(property.GetByteValue(serializer, item));
                                }
                            }
                        }
                    }
                    // The array is rebuilt from the growing buffer after every range. After the
                    // last range it holds the bytes of all ranges back to back; with an empty
                    // VariableData the property is not touched.
                    VariableDataPacked = retData.ToArray();
                    // Closes the item's serialization pass, which was opened above only for the
                    // duration of this packing.
                    item.SerializationCompleted(serializer);
                }
            }
        }

        /// <summary>
        /// Performs cleanup after serialization to make sure we dispose of this value.
        /// </summary>
        /// <param name="entityDataSerializer"></param>
        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);
            // The packed array only exists to carry data through one serialization. Resetting it
            // to null stops a stale buffer from being written by a later serialization that does
            // not pack it.
            VariableDataPacked = default(Byte[]);
        }

        /// <summary>
        /// Gathers all strings contained within this object.
        /// </summary>
        /// <param name="strings">List of strings we are adding to.</param>
        public override void GatherStrings(StringsList strings)
        {
            // Unit labels of every range are collected, not only the active one, since any range
            // can become current at run time.
            base.GatherStrings(strings);
            foreach (MenuDataVariableItem item in VariableData)
            {
                strings.Add(item.UnitLabel);
            }
        }

        /// <summary>
        /// Collects MustFix errors for this menu item, after the base checks have run.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);

            // A menu item that edits a variable needs a mapped target variable.
            if (string.IsNullOrEmpty(this.MappedVariable.MappedVariable))
            {
                validationItems.Add(new ValidationError($"Please select a valid variable for this menu item.", "Menu", ErrorLevel.MustFix, this));
            }

            // With no selector mapped, the extra ranges could never be chosen, because
            // GetCurrentSelector would always return the first one. For that reason more than one
            // range is rejected in this case.
            if (this.VariableDataSelector.VariableDescription == "(Not Mapped - Disabled)" && this.VariableData.Count > 1)
            {
                validationItems.Add(new ValidationError($"To use more than one range/unit value you must define a selector variable.", "Menu", ErrorLevel.MustFix, this));
            }
            // Each SelectorID that occurs more than once gets a single error. For example, IDs 0,
            // 1, 1, 1 produce one error for selector 1.
            foreach (int e in this.VariableData.GroupBy(i => i.SelectorID).Where(g => g.Count() > 1).Select(g => g.Key))
            {
                validationItems.Add(new ValidationError($"Multiple Range/Unit values found with the selector {e}", "Menu", ErrorLevel.MustFix, this));
            }
            foreach (MenuDataVariableItem item in this.VariableData)
            {
                // Equal limits leave no room to step, so they are rejected.
                if (item.Min == item.Max)
                {
                    validationItems.Add(new ValidationError($"Min and Max values cannot be the same for selector {item.SelectorID}, please change one of the values.", "Menu", ErrorLevel.MustFix, this));
                }
                // A zero increment is allowed only when Advanced is set, because Advanced
                // equations are not overwritten by GenerateExpressions.
                if (item.Increment == 0 && item.Advanced == false) //GCP_889 allow increment of 0 if advanced is true
                {
                    validationItems.Add(new ValidationError($"Invalid increment for selector {item.SelectorID}, enter in a valid value for increment or use Advanced expressions.", "Menu", ErrorLevel.MustFix, this));
                }
            }
        }

        /// <summary>
        /// Left and Down adjust the mapped variable and stay on the current item. Right and Up are
        /// handled by the base class as a Back move. Any other move returns the current item
        /// unchanged.
        /// </summary>
        internal override string GetSelectedItem(MenuMovementType moveType, string currentItem)
        {
            switch (moveType)
            {
                case MenuMovementType.Left:
                case MenuMovementType.Down:
                    {

                        MenuDataVariableItem selector = GetCurrentSelector();
                        // Regenerating first makes the equations match the current limits, unit
                        // and flip setting before one of them is evaluated.
                        selector.GenerateExpressions();
                        // Left uses the increment equation and Down uses the decrement equation.
                        // The two can already be swapped inside GenerateExpressions when the root
                        // menu has FlipValues set.
                        var valueexpp = moveType == MenuMovementType.Left ? selector.IncrementExpression : selector.DecrementExpression;

                        // An empty equation leaves the variable unchanged.
                        if (string.IsNullOrEmpty(valueexpp.UIExpression) == false)
                        {
                            // The mapped variable is found by comparing its GUID string with
                            // MappedVariable.
                            var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                               .Variables.FirstOrDefault(x => x.GuidAsString == this.MappedVariable.MappedVariable);
                            if (variable != null)
                                variable.InitialValue = ExpressionManagement.EvaluateExpression(valueexpp);
                        }
                    }
                    break;
                case MenuMovementType.Right:
                case MenuMovementType.Up:
                    return base.GetSelectedItem(MenuMovementType.Back, currentItem);
                case MenuMovementType.Back:
                default:
                    break;
            };
            // Left, Down, Back and unknown moves all keep the current menu item selected.
            return currentItem;
        }
        /// <summary>
        /// Performs the same step as a Left or Down move in GetSelectedItem, without any
        /// navigation. Only Left selects the increment equation; every other move type uses the
        /// decrement equation.
        /// </summary>
        public void PerformExpressionAction(MenuMovementType moveType)
        {
            MenuDataVariableItem selector = GetCurrentSelector();
            selector.GenerateExpressions();
            var valueexpp = moveType == MenuMovementType.Left ? selector.IncrementExpression : selector.DecrementExpression;

            if (string.IsNullOrEmpty(valueexpp.UIExpression) == false)
            {
                var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                   .Variables.FirstOrDefault(x => x.GuidAsString == this.MappedVariable.MappedVariable);
                variable.InitialValue = ExpressionManagement.EvaluateExpression(valueexpp);
            }
        }

        /// <summary>
        /// Picks the range whose SelectorID equals the selector variable's InitialValue cast to
        /// int. For example, with ranges 0 and 2, a selector value of 2 returns range 2, while a
        /// value of 5, or no selector variable at all, returns the first range.
        /// </summary>
        public MenuDataVariableItem GetCurrentSelector()
        {
            MenuDataVariableItem selector = null;
            Variable selectorVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                .Variables.FirstOrDefault(x => x.GuidAsString == this.VariableDataSelector.MappedVariable);
            if (selectorVariable != null)
            {
                selector = this.VariableData.FirstOrDefault(x => x.SelectorID == (int)selectorVariable.InitialValue);
            }
            if (selector == null)
            {
                // The fallback relies on VariableData holding at least one range, as the
                // constructor guarantees.
                selector = this.VariableData[0];
            }
            return selector;
        }
        protected override void OnGatherFontStrings(Dictionary<string, string> otherStrings)
        {
            base.OnGatherFontStrings(otherStrings);

            foreach (MenuDataVariableItem item in this.VariableData)
            {
                // Font strings are collected from the unit labels of all ranges, matching
                // GatherStrings.
                CultureConfiguration.GetStrings(item.UnitLabel, otherStrings);
            }
        }

        internal override string GetVariable()
        {
            return MappedVariable.MappedVariable;
        }

        internal override string GetUnit()
        {
            // GetUnit, GetLabel and GetDecimalPlaces read from the range that the selector
            // currently picks, so their results change whenever the selector variable changes.
            return GetCurrentSelector().Unit;
        }

        internal override StringInstanceSet GetLabel()
        {
            return GetCurrentSelector().UnitLabel;
        }

        internal override Int32 GetDecimalPlaces()
        {
            return GetCurrentSelector().DecimalPlaces;
        }
    }

    /// <summary>
    /// Defines a variable set of items for associated with a menu item.
    /// </summary>
    public class MenuDataVariableItem : EntityBase, IExpressionConstants
    {
        public static readonly EntityClass MenuDataItemClass = new EntityClass
                    (
                        "MenuDataVariableItem"
                    );

        public static readonly EntityProperty SelectorIDProperty =
           new EntityProperty
             (
                 200,
                 "SelectorID"
             );

        public static readonly ExpressionEntityProperty IncrementExpressionProperty =
            new ExpressionEntityProperty
            (
                201,
                "IncrementExpression"
            );

        public static readonly ExpressionEntityProperty DecrementExpressionProperty =
            new ExpressionEntityProperty
            (
                202,
                "DecrementExpression"
            );
        public static readonly EntityProperty AdvancedExpressionProperty =
            new EntityProperty
            (
                203,
                "Advanced",
                SerializerFormats.ConfigToolFormat
            );
        public static readonly EntityProperty MaxConvertedProperty =
            new EntityProperty
            (
                204,
                "MaxConverted"
            );
        public static readonly EntityProperty MinConvertedProperty =
            new EntityProperty
            (
                205,
                "MinConverted"
            );
        public static readonly EntityProperty IncrementConvertedProperty =
            new EntityProperty
            (
                206,
                "IncrementConverted"
            );
        public static readonly EntityProperty MaxProperty =
            new EntityProperty
            (
                207,
                "Max",
                SerializerFormats.ConfigToolFormat
            );
        public static readonly EntityProperty MinProperty =
            new EntityProperty
            (
                208,
                "Min",
                SerializerFormats.ConfigToolFormat
            );
        public static readonly EntityProperty IncrementProperty =
            new EntityProperty
            (
                209,
                "Increment",
                SerializerFormats.ConfigToolFormat
            );
        public static readonly EntityProperty LoopProperty =
            new EntityProperty
            (
                210,
                "Loop",
                SerializerFormats.ConfigToolFormat
            );
        public static readonly EntityProperty UnitProperty =
            new EntityProperty
            (
                211,
                "Unit",
                SerializerFormats.ConfigToolFormat
            );
        /// <summary>
        /// This property represents the conversion that must occur over the displayed value.
        /// </summary>
        public static readonly EntityProperty ConversionMultiplyProperty =
            new EntityProperty
            (
                212,
                "ConversionMultiply",
                SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
            )
            {
                IgnoreInChangeNotification = true
            };
        /// <summary>
        /// This property represents any post adjustments that are needed after the multiply.
        /// </summary>
        public static readonly EntityProperty ConversionPostAddProperty =
            new EntityProperty
            (
                213,
                "ConversionPostAdd",
                SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
            )
            {
                IgnoreInChangeNotification = true
            };

        public static readonly EntityProperty UnitLabelProperty =
            new EntityProperty
            (
                214,
                "UnitLabel"
            );

        public static readonly EntityProperty DecimalPlacesProperty =
            new EntityProperty
            (
                215,
                "DecimalPlaces"
            );
        /// <summary>
        /// Supplies the values for the names used in the generated equations. The current value
        /// comes from the parent menu item's mapped variable, or 0 when there is none.
        /// GenerateExpressions runs first, so the converted limits and increment match the current
        /// settings.
        /// </summary>
        public virtual void GetConstants(Dictionary<Enum, object> constants)
        {
            this.GenerateExpressions();

            Variable var = this.GetParent<MenuDataItemEditVariable>().MappedVariable.GetVariable();
            constants[MenuDataValues.False] = 0f;
            constants[MenuDataValues.True] = 1f;
            constants[MenuDataValues.MenuItemValue] = var == null ? 0d : var.InitialValue;
            constants[MenuDataValues.MenuCurrentValue] = var == null ? 0d : var.InitialValue;
            constants[MenuDataValues.MenuConvertedMinValue] = MinConverted;
            constants[MenuDataValues.MenuConvertedMaxValue] = MaxConverted;
            constants[MenuDataValues.ConvertedIncrementValue] = IncrementConverted;
        }
        /// <summary>
        /// The equations built in GenerateExpressions use the names of MenuDataValues members, so
        /// this type identifies which enumeration those names belong to.
        /// </summary>
        public Type EnumerationType 
        { get 
            {
                return typeof(MenuDataValues);
            } 
        }
        public Int32 SelectorID
        {
            get
            {
                return GetValue<Int32>(SelectorIDProperty);
            }
            set
            {
                SetValue(SelectorIDProperty, value);
            }
        }
        /// <summary>
        /// Setting the unit copies the raw unit text into every language instance of UnitLabel,
        /// replacing any existing label text. It then regenerates the conversion and equations for
        /// the new unit.
        /// </summary>
        public String Unit
        {
            get
            {
                return GetValue<String>(UnitProperty);
            }
            set
            {
                SetValue(UnitProperty, value);
                foreach (var item in this.UnitLabel.StringInstances)
                {
                    item.Value = value;
                }

                GenerateExpressions();
            }
        }
        public StringInstanceSet UnitLabel
        {
            get
            {
                return GetValue<StringInstanceSet>(UnitLabelProperty);
            }
            set
            {
                SetValue(UnitLabelProperty, value);
            }
        }
        /// <summary>
        /// The expressions are regenerated before the new flag is stored. While Advanced is true,
        /// GenerateExpressions keeps the existing equation text.
        /// </summary>
        public Boolean Advanced
        {
            get
            {
                return GetValue<Boolean>(AdvancedExpressionProperty);
            }
            set
            {
                GenerateExpressions();
                SetValue(AdvancedExpressionProperty, value);
            }
        }
        /// <summary>
        /// Max converted into the mapped variable's unit by GenerateExpressions. It is exposed to
        /// the equations as MenuConvertedMaxValue.
        /// </summary>
        public float MaxConverted { 
            get
            {
                return GetValue<float>(MaxConvertedProperty);
            }
            set
            {
                SetValue(MaxConvertedProperty, value);
            }
        }
        public float IncrementConverted { 
            get
            {
                return GetValue<float>(IncrementConvertedProperty);
            }
            set
            {
                SetValue(IncrementConvertedProperty, value);
            }
        }

        public float MinConverted { 
            get
            {
                return GetValue<float>(MinConvertedProperty);
            }
            set
            {
                SetValue(MinConvertedProperty, value);
            }
        }
        /// <summary>
        /// Changing Max, Min, Increment or Loop reruns GenerateExpressions, so the converted values
        /// and equations always follow the edited settings.
        /// </summary>
        public float Max { 
            get
            {
                return GetValue<float>(MaxProperty);
            }
            set
            {
                SetValue(MaxProperty, value);
                GenerateExpressions();
            }
        }
        public float Min { 
            get
            {
                return GetValue<float>(MinProperty);
            }
            set
            {
                SetValue(MinProperty, value);
                GenerateExpressions();
            }
        }
        public float Increment { 
            get
            {
                return GetValue<float>(IncrementProperty);
            }
            set
            {
                SetValue(IncrementProperty, value);
                GenerateExpressions();
            }

        }
        public Int32 DecimalPlaces { 
            get
            {
                return GetValue<Int32>(DecimalPlacesProperty);
            } 
            set
            {
                SetValue(DecimalPlacesProperty, value);
            }
        }
        public Boolean Loop
        {
            get
            {
                return GetValue<Boolean>(LoopProperty);
            }
            set
            {
                SetValue(LoopProperty, value);
                GenerateExpressions();
            }
        }
        public Expression IncrementExpression
        {
            get
            {
                return GetValue<Expression>(IncrementExpressionProperty);
            }
            set
            {
                SetValue(IncrementExpressionProperty, value);
            }
        }
        public Expression DecrementExpression
        {
            get
            {
                return GetValue<Expression>(DecrementExpressionProperty);
            }
            set
            {
                SetValue(DecrementExpressionProperty, value);
            }
        }
        /// <summary>
        /// Rewritten on every GenerateExpressions run that finds the mapped variable. It is 1 when
        /// no unit conversion exists.
        /// </summary>
        public float ConversionMultiply { 
            get
            {
                return GetValue<float>(ConversionMultiplyProperty);
            }
            set
            {
                SetValue(ConversionMultiplyProperty, value);
            }
        }
        public float ConversionPostAdd { 
            get
            {
                return GetValue<float>(ConversionPostAddProperty);
            }
            set
            {
                SetValue(ConversionPostAddProperty, value);
            }
        }
        /// <summary>
        /// Constructor to instantiate this object.
        /// </summary>
        public MenuDataVariableItem() 
        {
            // UnitLabel has to exist before Unit is assigned, because the Unit setter walks its
            // string instances. While the item has no parent, the GenerateExpressions call in that
            // setter returns without doing anything.
            IncrementExpression = new Expression();
            DecrementExpression = new Expression();
            UnitLabel = new StringInstanceSet();
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.UnitLabel);
            Unit = "raw";
        }
        /// <summary>
        /// Gets the string representation of this object
        /// </summary>
        /// <returns>String representation</returns>
        public override string ToString()
        {
            // Produces text such as "parent: 0 to 10" from the parent's text and the converted
            // limits.
            return string.Format("{0}: {1} to {2}", this.Parent.ToString(), this.MinConverted, this.MaxConverted);
        }

        /// <summary>
        /// Performs the generation of the math expressions for complex values.
        /// </summary>
        public void GenerateExpressions()
        {
            bool flipvalues = false;
            // Without a parent there is no menu to read FlipValues from and no mapped variable to
            // convert for, so nothing is generated.
            if (this.Parent == null)
            {
                return;
            }
            else
            {
                // FlipValues comes from the root menu, so the setting applies to every range under
                // that menu.
                flipvalues = (this.Parent as MenuDataItemBase).RootMenu.FlipValues;
                GenerateExpressions(flipvalues);
            }
        }

        /// <summary>
        /// Recomputes the conversion factors, the converted limits and increment, and, unless
        /// Advanced is set, both step equations. Nothing changes if the parent's mapped variable
        /// cannot be found.
        /// </summary>
        internal void GenerateExpressions(bool FlipValues)
        {
            //Get our associated variable.
            MenuDataItemEditVariable tempMenuItem = this.Parent as MenuDataItemEditVariable;
            Variable variableMapped = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration
                    .Variables.Where(n => n.GuidAsString == tempMenuItem.MappedVariable.MappedVariable).FirstOrDefault();
            if (variableMapped != null)
            {
                this.ConversionMultiply = 0f;
                this.ConversionPostAdd = 0f;
                // Two conversions are looked up: one from this item's unit to the variable's data
                // type, and one in the opposite direction. Both must exist before either is used.
                UnitConversion convertTo = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(this.Unit, variableMapped.DataType);
                UnitConversion convertFrom = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(variableMapped.DataType, this.Unit);
                if (convertFrom != null && convertTo != null)
                {
                    // The factors stored for later use come from the data-type-to-unit conversion.
                    this.ConversionPostAdd = convertFrom.PreMultipliedAdd;
                    this.ConversionMultiply = convertFrom.Multiplier;
                    // The limits are converted in full. The increment is scaled by the multiplier
                    // only, so the additive part of a conversion is not added to the step size.
                    this.MinConverted = (float)convertTo.Convert(this.Min);
                    this.MaxConverted = (float)convertTo.Convert(this.Max);
                    this.IncrementConverted = convertTo.Multiplier * this.Increment;
                }
                else
                {
                    // With no conversion available, the identity is used: multiply 1, add 0, and
                    // the converted values equal the raw ones, so Min 5 gives MinConverted 5.
                    ConversionPostAdd = 0f;
                    ConversionMultiply = 1f;
                    this.MinConverted = (float)this.Min;
                    this.MaxConverted = (float)this.Max;
                    this.IncrementConverted = (float)this.Increment;
                }

                String increment = string.Empty;
                String decrement = string.Empty;
                // With Min 0, Max 10 and Increment 2, stepping up from 8 gives 10 in both modes.
                // Stepping up from 10 gives Min 0 with Loop and stays at Max 10 without Loop.
                // Decrement works the same way against Min.
                if (this.Loop == true)
                {
                    increment = string.Format("IF({0}<{1},{0} + {2}, {3})", MenuDataValues.MenuCurrentValue.ToString(), MenuDataValues.MenuConvertedMaxValue.ToString(), MenuDataValues.ConvertedIncrementValue.ToString(), MenuDataValues.MenuConvertedMinValue.ToString());
                    decrement = string.Format("IF({0}>{1},{0} - {2}, {3})", MenuDataValues.MenuCurrentValue.ToString(), MenuDataValues.MenuConvertedMinValue.ToString(), MenuDataValues.ConvertedIncrementValue.ToString(), MenuDataValues.MenuConvertedMaxValue.ToString());
                }
                else
                {
                    increment = string.Format("IF({0}<{1},{0} + {2}, {3})", MenuDataValues.MenuCurrentValue.ToString(), MenuDataValues.MenuConvertedMaxValue.ToString(), MenuDataValues.ConvertedIncrementValue.ToString(), MenuDataValues.MenuConvertedMaxValue.ToString());
                    decrement = string.Format("IF({0}>{1},{0} - {2}, {3})", MenuDataValues.MenuCurrentValue.ToString(), MenuDataValues.MenuConvertedMinValue.ToString(), MenuDataValues.ConvertedIncrementValue.ToString(), MenuDataValues.MenuConvertedMinValue.ToString());
                }
                // Advanced equations are edited by hand and are left as they are. Only Advanced
                // ranges may have a zero increment.
                if (this.Advanced == false)
                {
                    // FlipValues swaps the two equations, so a Left move lowers the value and a
                    // Down move raises it.
                    this.IncrementExpression.Equation = FlipValues == true ? decrement : increment;
                    this.DecrementExpression.Equation = FlipValues == true ? increment : decrement;
                }
            }

        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // For every format other than the configuration tool, the converted values and
            // equations are refreshed before properties are read. This keeps the device data
            // consistent with the current settings.
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                this.GenerateExpressions();
            }
        }
    }

}
