/*
 * PositionedObject is an abstract screen object with a position, a size, a rotation, a visibility
 * condition held in LampElement, touch actions and three primitive collections.
 * GenerateDrawingPrimitives rebuilds Primitives for each Day or Night mode from copies of the
 * static background primitives, then the subclass's OnGenerateDrawingPrimitives output, then
 * copies of the static foreground primitives. SerializationStarted flattens Primitives into
 * PrimitiveData for the small device format and computes unit conversion factors for both device
 * formats, and SerializationCompleted clears PrimitiveData again. Export stores the lamp
 * variable's name in ExternalKey, and ImportItem rebinds the lamp by that name when the variable's
 * guid is unknown. SimulationVisible tests the visibility condition against simulated variable
 * values.
 */
using IxtaTix.ObjectModel;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;
using System.ComponentModel;
using System.Threading;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	/// <summary>
	/// Screen object with a position, a size and a set of drawing primitives.
	/// </summary>
	[TypeConverter(typeof(EntityTypeConverter))]
	public abstract partial class PositionedObject : ScreenObject, IComparable<PositionedObject>, IHasName, IHasGroup, ICacheable
	{
		#region fields

		/// <summary>
		/// MinimumWidth and MinimumHeight return these 10-pixel defaults unless a subclass
		/// overrides them.
		/// </summary>
		private const int DEFAULT_MIN_WIDTH = 10;
		private const int DEFAULT_MIN_HEIGHT = 10;
		protected const int GUTTER = 5;
		/// <summary>
		/// Holds the last positive frame number for which GenerateDrawingPrimitives ran. A call
		/// with a frame of 0 or less is never recorded, so such calls rebuild every time.
		/// </summary>
		private int LastGenerationFrame = 0;
		#endregion

		#region ctor

		/// <summary>
		/// Creates an instance of <see cref="PositionedObject"/>
		/// </summary>
		protected PositionedObject() : base()
		{
			// Starting with empty collections lets Strings, Images, AddFonts,
			// GenerateDrawingPrimitives and serialization iterate these collections without null
			// checks.
			this.Primitives = new EntityCollection<ScreenPrimitive>();
			this.StaticBackgroundPrimitives = new EntityCollection<ScreenPrimitive>();
			this.StaticForegroundPrimitives = new EntityCollection<ScreenPrimitive>();
		}
		#endregion
		#region properties

		/// <summary>
		/// Contains uses Bounds for hit testing.
		/// </summary>
		public abstract System.Drawing.Rectangle Bounds { get; }

		public abstract void SetBounds(int width, int height);

		/// <summary>
		/// These accessors and ShowInDesigner forward straight to LampElement, so they need a
		/// non-null LampElement.
		/// </summary>
		public double MinimumRange { get => LampElement.MinimumRange; set => LampElement.MinimumRange = value; }
		public double MaximumRange { get => LampElement.MaximumRange; set => LampElement.MaximumRange = value; }

		public bool ShowInDesigner
        {
            get => LampElement.ShowInDesigner;
            set => LampElement.ShowInDesigner = value;
        }
        /// <summary>
        /// Indicates whether this <see cref="PositionedObject"/> should be included when programming states
        /// </summary>
        public virtual bool IncludeInProgramming
		{
			get => GetValue<bool>(IncludeInProgrammingProperty);
			set => SetValue(IncludeInProgrammingProperty, value);
		}

		public bool ShowTouched
		{
			get => GetValue<bool>(ShowTouchedProperty);
			set => SetValue(ShowTouchedProperty, value);
		}


        [TypeConverter(typeof(EntityTypeConverter))]
		public virtual int Width
		{
			get => GetValue<int>(WidthProperty);
			set => SetValue(WidthProperty, value);
		}

		[TypeConverter(typeof(EntityTypeConverter))]
		public virtual int Height
		{
			get => GetValue<int>(HeightProperty);
			set => SetValue(HeightProperty, value);
		}

		public int Reserved
		{
			get => GetValue<int>(ReservedProperty);
			set => SetValue(ReservedProperty, value);
		}


		public float Rotation
		{
			get => GetValue<float>(RotationProperty);
			set => SetValue(RotationProperty, value);
		}

		public float RotationPinX
		{
			get => GetValue<float>(RotationPinXProperty);
			set => SetValue(RotationPinXProperty, value);
		}

		public float RotationPinY
		{
			get => GetValue<float>(RotationPinYProperty);
			set => SetValue(RotationPinYProperty, value);
		}



		/// <summary>
		/// collection of strings located in this object. returns the
		/// base strings plus the strings of all non-programming text primitives
		/// </summary>
		public override List<StringInstanceSet> Strings
		{
			get
			{
				// Appends the TextValue of each TextPrimitive whose ProgrammingText is false to
				// the base list. Programming text primitives and all other primitive kinds add
				// nothing.
				var result = base.Strings;
				foreach (var primitive in Primitives)
				{
					if (primitive is TextPrimitive)
                    {
						if (!((TextPrimitive)primitive).ProgrammingText)
						{
							result.Add(((TextPrimitive)primitive).TextValue);
						}
                    }
						
				}
				return result;
			}
		}

		/// <summary>
		/// collection of images located in this object. returns the
		/// base images plus the images of all image primitives
		/// </summary>
		public override List<ImageInstance> Images
		{
			get
			{
				// Only image primitives in Primitives are added here. PrepareForExport collects
				// the static background and foreground images separately.
				var result = base.Images;

				foreach (var primitive in Primitives)
				{
					{
						if (primitive is ImagePrimitive)
						{
							result.Add(((ImagePrimitive)primitive).ImageValueInstance);
						}
					}
				}
				return result;
			}
		}

		public EntityCollection<ScreenPrimitive> Primitives
		{
			get => GetValue<EntityCollection<ScreenPrimitive>>(PrimitivesProperty);
			set => SetValue(PrimitivesProperty, value);
		}

		public EntityCollection<ScreenPrimitive> StaticBackgroundPrimitives
		{
			get => GetValue<EntityCollection<ScreenPrimitive>>(StaticBackgroundPrimitivesProperty);
			set => SetValue(StaticBackgroundPrimitivesProperty, value);
		}

		public EntityCollection<ScreenPrimitive> StaticForegroundPrimitives
		{
			get => GetValue<EntityCollection<ScreenPrimitive>>(StaticForegroundPrimitivesProperty);
			set => SetValue(StaticForegroundPrimitivesProperty, value);
		}

		public byte[] PrimitiveData
		{
			get => GetValue<byte[]>(PrimitiveDataProperty);
			set => SetValue(PrimitiveDataProperty, value);
		}

		public LampData LampElement
		{
			get => GetValue<LampData>(LampElementProperty);
			set => SetValue(LampElementProperty, value);
		}

		public virtual System.Drawing.Image Icon
		{
			get
			{
				return IxtaTix.ObjectModel.Properties.Resources.application_osx_split;
			}
		}

		[TypeConverter(typeof(EntityTypeConverter))]

		public virtual int X
		{
			get => GetValue<int>(XProperty);
			set => SetValue(XProperty, value);
		}


		[TypeConverter(typeof(EntityTypeConverter))]

		public virtual int Y
		{
			get => GetValue<int>(YProperty);
			set => SetValue(YProperty, value);
		}

		[TypeConverter(typeof(EntityTypeConverter))]

		public bool Visible
		{
			get => GetValue<bool>(VisibleProperty);
			set => SetValue(VisibleProperty, value);
		}

		public bool DesignerLocked
        {
            get => GetValue<bool>(DesignerLockedProperty);
            set => SetValue(DesignerLockedProperty, value);
        }

        [TypeConverter(typeof(EntityTypeConverter))]
		public override string DisplayName
		{
			get => GetValue<string>(DisplayNameProperty);
			set
			{
				// The old name and its NameIdentifier are read before SetValue. The script rewrite
				// below then searches for the old identifier and inserts the NameIdentifier read
				// after the change.
				var originalName = DisplayName ?? string.Empty;
				var originalNameIdentifier = DisplayName == null ? string.Empty : NameIdentifier;

				SetValue(DisplayNameProperty, value);

				// Scripts are rewritten only when the object already had a non-empty name and a
				// programming configuration exists, so naming an object for the first time touches
				// no script.
				if (!(string.IsNullOrEmpty(originalName)) && ConfigurationService.CurrentConfiguration.ProgrammingConfiguration != null)
				{
					foreach (var script in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Scripts)
					{
						string originalID = "ScreenObjectIDs." + originalNameIdentifier;
						string newID = "ScreenObjectIDs." + NameIdentifier;
						// The old identifier must be followed by a semicolon or a whitespace
						// character. This keeps Gauge1 from matching inside Gauge10, and it also
						// leaves a reference at the very end of the text, with nothing after it,
						// unchanged.
						MatchCollection matches = Regex.Matches(script.ScriptText, "ScreenObjectIDs." + originalNameIdentifier + "[;\\s\\\r\\n]");
						// The match indexes refer to the original text, and each replacement
						// shifts later positions by the length difference. For example,
						// ScreenObjectIDs.A (17 chars) renamed to ScreenObjectIDs.Gauge (21 chars)
						// adds 4 per replacement, so a second match found at index 40 is replaced
						// at 44.
						int offset = 0;
						foreach (Match match in matches)
						{
							script.ScriptText = script.ScriptText.Substring(0,match.Index + offset) + newID + script.ScriptText.Substring(match.Index+offset + originalID.Length);
							offset += newID.Length - originalID.Length;
						}
					}
				}
			}
		}

		/// <summary>
		/// Concatenates the parent page's layer index, the page's display name and Group, then
		/// hashes the result. Objects on the same page with the same group text share an ID.
		/// ParentPage must be set.
		/// </summary>
		public int GroupID { get { return ((this.ParentPage.LayerIndex.ToString() + this.ParentPage.DisplayName + this.Group).GetHashCode()); } }

		[TypeConverter(typeof(EntityTypeConverter))]
		public string Name
		{
			get => DisplayName;
			set => DisplayName = value;
		}

		[TypeConverter(typeof(EntityTypeConverter))]
		public string GroupName
		{
			get => this.Group;
			set => this.Group = value;
		}

		public string Group
		{
			get
			{
				// Null or empty group text reads as "(Not Grouped)", so all ungrouped objects
				// report the same group.
				var result = GetValue<string>(GroupProperty);
				if (string.IsNullOrEmpty(result))
					return "(Not Grouped)";
				return result;
			}
			set => SetValue(GroupProperty, value);
		}

		public virtual int MinimumWidth
		{
			get { return DEFAULT_MIN_WIDTH; }
		}
		public virtual int MinimumHeight
		{
			get { return DEFAULT_MIN_HEIGHT; }
		}

		public virtual GripType GripType
		{
			get { return GripType.None; }
		}

		public override bool SimulationVisible
		{
			get
			{
				// The lamp logic runs only while the base value is visible. Outside a running
				// simulation, ShowInDesigner forces the object to show.
				if (base.SimulationVisible)
				{
					if (LampElement != null && LampElement.ShowInDesigner && !DataSimulator.SimulationStarted)
						return true;

                    // Otherwise the condition is evaluated when a simulation is running, or when
                    // the lamp has a unit or a non-empty equation. In every other case the base
                    // value is returned unchanged.
                    if (base.SimulationVisible && (DataSimulator.SimulationStarted || (LampElement != null && (LampElement.LampUnit != null || !string.IsNullOrEmpty(LampElement.Expression.Equation)))))
                    {
                        if (LampElement == null)
							return base.SimulationVisible;
						return GetSimulationVisible(LampElement.MinimumRange, LampElement.MaximumRange, LampElement.LampUnit);
					}
				}

				return base.SimulationVisible;
			}
			set
			{
				base.SimulationVisible = value;
			}
		}

		public TouchAction TouchAction
		{
			get => GetValue<TouchAction>(TouchActionProperty);
			set => SetValue(TouchActionProperty, value);
		}

		public TouchAction TouchActionStart
		{
			get => GetValue<TouchAction>(TouchActionStartProperty);
			set => SetValue(TouchActionStartProperty, value);
		}

		public TouchAction TouchActionContinue
		{
			get => GetValue<TouchAction>(TouchActionContinueProperty);
			set => SetValue(TouchActionContinueProperty, value);
		}

		public TouchAction TouchActionRelease
		{
			get => GetValue<TouchAction>(TouchActionReleaseProperty);
			set => SetValue(TouchActionReleaseProperty, value);
		}

		#endregion

		#region public

		/// <summary>
		/// resets the specified gauge to default values
		/// </summary>
		public virtual void BuildDefaultGauge()
		{

		}

		protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
		{
			// A list binding whose ListLampDescription contains "(None)" is reported as an error.
			// Each touch action that is set then adds its own validation items before the base
			// validation runs.
			if (LampElement != null && LampElement.ListBinding != null && LampElement.ListLampDescription.Contains("(None)"))
			{
				validationItems.Add(new ValidationError("Invalid List Binding - Please verify the Visible Condition's List Binding (Visible Condition) on this element.", "Compile Validation", ErrorLevel.Error, this));
			}

            TouchAction?.Validate(validationItems);
            TouchActionStart?.Validate(validationItems);
            TouchActionContinue?.Validate(validationItems);
            TouchActionRelease?.Validate(validationItems);

            base.OnValidate(validationItems, null);
		}

        protected override void OnDelete()
        {
            base.OnDelete();

            // Removes every promoter child path on a promotion-capable parent that points at this
            // object's guid. ToArray takes a snapshot so Remove can run during the loop.
            if(Parent is ISupportsPropertyPromotion supportsPromotion)
            {
                foreach (var promoter in supportsPromotion.Promoters)
                    foreach (var childPath in promoter.ChildObjectPaths.ToArray())
                        if (childPath.ChildGuid == GuidAsString)
                            promoter.ChildObjectPaths.Remove(childPath);
            }

		}

		protected override bool OnAddEditableProperty(PropertyEditInfo info)
		{
			// Returning false hides the property from the grid. The checks run in order, and the
			// first one that decides wins; anything not caught falls through to the base.
			if (info == null)
				return false;

			// This is a substring test, so every property whose name contains "Anchor" is hidden
			// for all positioned objects.
			if (info.PropertyName.Contains("Anchor"))
			{
				return false;
			}

			// The substring "Rotation" covers Rotation, RotationPinX and RotationPinY.
			if (info.PropertyName.Contains("Rotation"))
			{
				if (this is ApplicationWidget || this is VideoWidget)
					return false;
			}

			if (this is ApplicationWidget || this is VideoWidget || this is TextGauge || this is SmartTextGauge)
			{
				if (info.PropertyName.Contains("BackgroundPrimitives") || info.PropertyName.Contains("ForegroundPrimitives"))
				{
					return false;
				}
			}


			if (info.PropertyName == ShowTouchedProperty.PropertyName ||
				info.PropertyName == TouchActionProperty.PropertyName ||
				info.PropertyName == TouchActionStartProperty.PropertyName ||
				info.PropertyName == TouchActionContinueProperty.PropertyName ||
				info.PropertyName == TouchActionReleaseProperty.PropertyName)
			{
				// These five properties never reach the base check. Whether they are shown follows
				// the current hardware's touch capability.
				info.SupportsMultiEdit = false;
				return ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.SupportsTouch;
			}

			// These properties are internal: PrimitiveData exists only during serialization,
			// Primitives is rebuilt on every draw, and Visible is not user-edited here.
			if (info.PropertyName == PrimitiveDataProperty.PropertyName ||
				info.PropertyName == PrimitivesProperty.PropertyName ||
				info.PropertyName == VisibleProperty.PropertyName)
			{
				return false;
			}

			if (info.PropertyName == ReservedProperty.PropertyName)
            {
                return false;
            }

            return base.OnAddEditableProperty(info);
		}

		#endregion

		#region public methods


		public virtual bool Contains(Point point)
		{
			// Rectangle.Contains includes the left and top edges but excludes the right and bottom
			// ones. With Bounds at X 0 and Width 10, x 9 hits and x 10 misses.
			return this.Bounds.Contains(point);
		}

		public virtual void ResetPositionForHeight(int delta)
		{
			// Y moves by delta with Notify off, and Notify ends up true whatever its earlier value
			// was.
			this.Notify = false;
			this.Y += delta;
			this.Notify = true;
		}

		#endregion

		/// <summary>
		/// Serializes GenerateDrawingPrimitives calls on one instance, which rebuild Primitives and
		/// update LastGenerationFrame.
		/// </summary>
		private object syncRoot = new object();
		#region IComparable / IComparable<PositionedObject>
		#region public

		public int CompareTo(PositionedObject other)
		{
			// Objects are ordered by DisplayName using string.CompareTo. A null other object or a
			// null name on either side compares as equal.
			if (other == null || this.DisplayName == null || other.DisplayName == null)
				return 0;

			return this.DisplayName.CompareTo(other.DisplayName);
		}

		#endregion
		#endregion

		#region Serialization
		public override void SerializationStarted(EntityDataSerializer serializer)
		{
			if (serializer == null)
				return;

			// The base hook runs first, then this object's own preparation.
			base.SerializationStarted(serializer);

            // The flat primitive bytes are produced only for the small device format, before the base
            // serialization writes PrimitiveData.
            if (serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
				// Fills PrimitiveData before the base serialization writes it.
				GeneratePrimitives(serializer);
            }

            // Both device formats get fresh conversion factors on the lamp.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
				GenerateUOMConversionData();
			}
		}
		internal virtual void GenerateUOMConversionData()
        {
			// The factors are reset to 1 and 0 first. A lamp with no bound variable, or with no
			// matching conversion, therefore passes values through unchanged.
			if (LampElement != null)
			{
				this.LampElement.LampMultiply = 1.0f;
				this.LampElement.LampPostAdd = 0.0f;

				Variable variable = null;
				if (LampElement != null)
					variable = Variable.FindVariable(LampElement.LampDataGuid);
				if (variable != null)
				{
					var lampUnit = LampElement.LampUnit;
					// Looks up the conversion from the variable's data type to the lamp's unit and
					// copies its add and multiply terms onto the lamp.
					var targetUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion(variable.DataType, lampUnit);
					if (targetUnit != null)
					{
						this.LampElement.LampPostAdd = targetUnit.PreMultipliedAdd;
						this.LampElement.LampMultiply = targetUnit.Multiplier;
					}
					else
					{
						this.LampElement.LampPostAdd = 0.0f;
						this.LampElement.LampMultiply = 1.0f;
					}
				}
			}

		}

        private void GeneratePrimitives(EntityDataSerializer serializer)
        {
            // For each primitive whose entity class is registered, writes the class
            // BinaryIdentifier, then each property's bytes for this format in ascending Ordinal,
            // skipping the Guid. Each animator follows its primitive in the same layout, even when
            // the primitive's own class is not found. BitConverter uses the machine's byte order.
            var serializedData = new List<byte>();

			foreach(var primitive in Primitives)
            {
				var primitiveClass = EntityClass.GetEntityClass(primitive.GetType());
				if (primitiveClass != null)
				{
					serializedData.AddRange(BitConverter.GetBytes(primitiveClass.BinaryIdentifier));

					// Sorting by Ordinal gives a fixed byte layout that does not depend on
					// dictionary order.
					foreach (var entityProperty in primitiveClass.GetEntityProperties(serializer.Format).Values.OrderBy(n => n.Ordinal))
					{
						if (entityProperty == EntityBase.GuidProperty)
							continue;

						serializedData.AddRange(entityProperty.GetByteValue(serializer, primitive));
					}
				}

				foreach (var animator in primitive.Animators)
				{
					var animatorClass = EntityClass.GetEntityClass(animator.GetType());
					if (animatorClass != null)
					{
						serializedData.AddRange(BitConverter.GetBytes(animatorClass.BinaryIdentifier));

						foreach (var entityProperty in animatorClass.GetEntityProperties(serializer.Format).Values.OrderBy(n => n.Ordinal))
						{
							if (entityProperty == EntityBase.GuidProperty)
								continue;

							serializedData.AddRange(entityProperty.GetByteValue(serializer, animator));
						}
					}
				}
			}
            this.PrimitiveData = serializedData.ToArray();
		}

		public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
		{
			base.SerializationCompleted(entityDataSerializer);

			// After either device format, the generated bytes are dropped so PrimitiveData holds
			// something only during small device serialization.
			if (entityDataSerializer.Format == SerializerFormats.LargeDeviceFormat || entityDataSerializer.Format == SerializerFormats.SmallDeviceFormat)
			{
				this.PrimitiveData = null;
			}
		}
		#endregion
		
		public override void AddFonts(FontsList fonts)
		{
			// Records the fonts and characters each text primitive needs. Numeric-only text
			// registers the font without strings, plus per-language AM, PM and separator strings
			// for each text animator that does not just show a number. Programming text is
			// registered with the third argument set to true. Other text registers only the
			// strings found in its value, and nothing when none is found.
			if (fonts == null)
				return;

			foreach(var primitive in this.Primitives)
            {
                if (primitive is TextPrimitive)
                {
                    var textPrimitive = primitive as TextPrimitive;
                    var fontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(textPrimitive.FontGroup) as FontGroup;

                    if(textPrimitive.NumericOnly)
                    {
                        fonts.Add(fontGroup, textPrimitive.FontHeight, false, null);

						foreach (var animator in textPrimitive.Animators)
						{
							if (animator is TextScreenAnimator textAnimator && textAnimator.TextFormat != TextGaugeFormat.ShowNumber)
                            {
								//add AM and PM strings
								var timeZoneAM = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimeAMString;
								var timeZonePM = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimePMString;
								var timeZoneSeparator = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.TimeSeparatorString;
								Dictionary<string, string> amPmStrings = new Dictionary<string, string>();
								foreach (var language in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
								{
									// For each language, the fixed character run is joined with
									// that language's AM, PM and separator texts under the
									// language name.
									amPmStrings[language.Name] = "XxAaBbCcDdEdFf" + timeZoneAM[language.Name].Value + timeZonePM[language.Name].Value + timeZoneSeparator[language.Name].Value;
								}

								fonts.Add(fontGroup, textPrimitive.FontHeight, false, amPmStrings);
							}
						}
					}
                    else
                    {
                        if(textPrimitive.ProgrammingText)
                        {
                            fonts.Add(fontGroup, textPrimitive.FontHeight, true, null);
                        }
                        else
                        {
                            var usedStrings = new Dictionary<string, string>();

                            CultureConfiguration.GetStrings(textPrimitive.TextValue, usedStrings);

                            if (usedStrings.Count > 0)
                            { 
                                fonts.Add(fontGroup, textPrimitive.FontHeight, false, usedStrings);
							}
                        }
                    }

                    
                }
            }
		}

		public override IEnumerable<ScreenPrimitive> GetDrawingPrimitives()
		{
			// Union returns background, then Primitives, then foreground primitives, and returns
			// an item that occurs in more than one collection only once, at its first position.
			return this.StaticBackgroundPrimitives.Union(this.Primitives).Union(this.StaticForegroundPrimitives);
		}

		public override void GenerateDrawingPrimitives(DrawingMode mode, int currentFrame)
		{
            lock (syncRoot)
            {
                if (currentFrame > 0 && currentFrame == this.LastGenerationFrame)
                {
					Console.WriteLine(this.GetType().ToString());
                    return;
                }

                // A snapshot allows removal during the loop. A primitive is removed only when mode
                // contains all of its mode bits: a Day pass removes Day primitives but keeps one
                // marked Day and Night, and a primitive with no bits is removed every time.
                foreach (var primitive in this.Primitives.ToArray())
                {
                    if (mode.HasFlag(primitive.DrawingMode))
                    {
                        this.Primitives.Remove(primitive);
						if(primitive is IDisposable) 
                        {
							(primitive as IDisposable).Dispose();
						}
                    }
                }

                // Within each mode the order is background copies, subclass output, then
                // foreground copies, which layers the result. Copies are added, so the static
                // originals survive later removal and disposal. A static primitive marked for both
                // modes is copied once per pass when both are requested.
                if (mode.HasFlag(DrawingMode.Day))
                {
                    foreach (var primitive in this.StaticBackgroundPrimitives)
                    {
                        if (primitive.DrawingMode.HasFlag(DrawingMode.Day))
                        {
                            this.Primitives.Add(primitive.Copy<ScreenPrimitive>());
                        }
                    }

                    this.OnGenerateDrawingPrimitives(DrawingMode.Day, currentFrame);

                    foreach (var primitive in this.StaticForegroundPrimitives)
                    {
                        if (primitive.DrawingMode.HasFlag(DrawingMode.Day))
                        {
                            this.Primitives.Add(primitive.Copy<ScreenPrimitive>());
                        }
                    }
                }

                if (mode.HasFlag(DrawingMode.Night))
                {
                    foreach (var primitive in this.StaticBackgroundPrimitives)
                    {
                        if (primitive.DrawingMode.HasFlag(DrawingMode.Night))
                        {
                            this.Primitives.Add(primitive.Copy<ScreenPrimitive>());
                        }
                    }

                    this.OnGenerateDrawingPrimitives(DrawingMode.Night, currentFrame);

                    foreach (var primitive in this.StaticForegroundPrimitives)
                    {
                        if (primitive.DrawingMode.HasFlag(DrawingMode.Night))
                        {
                            this.Primitives.Add(primitive.Copy<ScreenPrimitive>());
                        }
                    }
                }


                // Only positive frames are remembered for the early return above.
                if (currentFrame > 0)
                    this.LastGenerationFrame = currentFrame;
            }
        }

        public virtual void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
		{

		}

		/// <summary>
		/// Decides simulated visibility. When no variable is bound but an equation exists, the
		/// equation is evaluated with each referenced variable's dynamic value while a simulation
		/// runs, or its static value otherwise. A non-zero double result shows the object, and an
		/// exception also shows it.
		/// </summary>
		protected bool GetSimulationVisible(double min, double max, string toUnitName)
		{
			Variable variable = null;
			if (this.LampElement != null)
				variable = Variable.FindVariable(this.LampElement.LampDataGuid);

			if (variable == null && !string.IsNullOrEmpty(LampElement.Expression.Equation))
			{
				var evaluator = ExpressionManagement.CreateExpressionEvaluator(LampElement.Expression, false);

				foreach (var guid in ExpressionManagement.GetGuids(LampElement.Expression.Equation))
				{
					var enVariable = Variable.FindVariable(guid);
					if (enVariable != null)
					{
                        evaluator.NumericVariables[enVariable.NameIdentifier] = DataSimulator.SimulationStarted ? enVariable.DynamicSimulationCurrentValue : enVariable.StaticSimulationCurrentValue;
                    }
				}

                try
                {
					var tokens = evaluator.ProcessEquation(this.LampElement.Expression.UIExpression);
                    // A result that is not a double becomes null and hides the object.
                    var result = evaluator.EvaluateExpression(tokens) as double?;
                    return result.HasValue && result.Value != 0;
                }
                catch
                {
                    return true;
                }
            }

			// Without a variable or an input unit, the tested value stays 0.
			var toValue = 0.0;
			if (variable != null && variable.InputUnit != null)
			{
				if (DataSimulator.SimulationStarted)
				{
					toValue = variable.DynamicSimulationCurrentValue;
				}
				else
				{
					toValue = variable.StaticSimulationCurrentValue;
				}

				var fromUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitByName(variable.InputUnit.UnitAbbr);
				if (fromUnit != null)
				{
					// Each conversion whose target unit matches is applied in turn as value times
					// Multiplier plus PreMultipliedAdd. For example, 10 with Multiplier 2 and
					// PreMultipliedAdd 5 gives 25.
					foreach (UnitConversion convertTo in fromUnit.Conversions)
					{
						if (convertTo.ToUnit != null && convertTo.ToUnit.UnitAbbr == toUnitName)
						{
							toValue = (toValue * convertTo.Multiplier) + convertTo.PreMultipliedAdd;
						}
					}
				}
			}

			// Discrete lamps round with Math.Round's default to-even rule, so 2.5 becomes 2 and
			// 3.5 becomes 4. A discrete value inside min to max, both ends included, is visible.
			if(this.LampElement != null && this.LampElement.Discrete)
            {
				toValue = Math.Round(toValue);
			}

			//value fits discrete
			if(toValue <= max && toValue >= min && this.LampElement.Discrete)
            {
				return true;
			}

			// A continuous lamp is hidden at exactly max, so its range behaves as min up to but
			// not including max. With min 0 and max 10, 9.9 shows and 10 hides.
			if(toValue == max && !this.LampElement.Discrete)
            {
				return false;
            }

			//value is outside the range
			if (toValue > max || toValue < min)
            {
				// An out-of-range value hides the object unless its lamp is the Default. A Default
				// lamp shows only when no lamp on the page covers the value, with both ends
				// included for discrete lamps and excluded for continuous ones.
				if(this.LampElement != null && this.LampElement.Default)
                {
					foreach(var child in this.ParentPage.PositionedChildren)
                    {
						if(child.LampElement != null)
                        {
							if((child.LampElement.MinimumRange <= toValue && child.LampElement.MaximumRange >= toValue && child.LampElement.Discrete) ||
								(child.LampElement.MinimumRange < toValue && child.LampElement.MaximumRange > toValue && !child.LampElement.Discrete))
                            {
								return false;//found a discrete
                            }
                        }
                    }
					return true;
                }
				return false;
            }
			return true;
		}

        public virtual Size GetDrawingSize()
        {
			// The default drawing size is the stored Width and Height.
			return new Size(this.Width, this.Height);
		}

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
			// Without a validation collection nothing is prepared, not even the base part.
			if (validationitems == null)
				return;

			base.PrepareForExport(package, validationitems);

			Variable variable = null;
			if (this.LampElement != null)
				variable = Variable.FindVariable(this.LampElement.LampDataGuid);
			if (variable != null)
			{
				// Stores the bound variable's name between <LampVar> markers for ImportItem to
				// read back, and reports the dependency as information.
				this.ExternalKey = "<LampVar>" + variable.Name + "</LampVar>";
				validationitems.Add(new ValidationError($"A Widget is dependent on the variable {variable.Name}", "Export", ErrorLevel.Information, variable));
			}
			// Images used by static primitives are added to the package alongside the base export
			// items.
			var statics = this.StaticForegroundPrimitives.Union(this.StaticBackgroundPrimitives);

			foreach(var staticPrimitive in statics)
            {
				if(staticPrimitive is ImagePrimitive)
                {
					var imagePrimitive = staticPrimitive as ImagePrimitive;
					package.ImageItems.Add(new ExportImageInfo(imagePrimitive.ImageValueInstance));
				}
            }
			if(LampElement != null)
				LampElement.ListBinding?.PrepareForExport(package, validationitems);
		}

		public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
		{
			Arg.ValidateNotNull(nameof(package), package);

			base.ImportItem(package, exportItem, reprocessItems, nameShifts);

			Variable variable = null;
			if (this.LampElement != null)
				variable = Variable.FindVariable(this.LampElement.LampDataGuid);
			// Rebinding by name runs only when the lamp's guid matches neither a project variable
			// nor a variable in the package.
			if (variable == null && !(package.SecondaryItems.Where(n => this.LampElement != null && n.GuidAsString == this.LampElement.LampDataGuid).FirstOrDefault() is Variable))
			{
				if (!(string.IsNullOrEmpty(this.ExternalKey)))
				{
					// For "<LampVar>Speed</LampVar>", startIndex is 9 and the closing marker is at
					// 14, so length is 5 and the name is "Speed". Without markers, startIndex is 8
					// and length is -9, so the guid is cleared. A name with no matching project
					// variable leaves the guid as it was.
					var startIndex = this.ExternalKey.IndexOf("<LampVar>") + "<LampVar>".Length;
					var length = this.ExternalKey.IndexOf("</LampVar>") - startIndex;


					if (length > 0)
					{
						var varName = this.ExternalKey.Substring(startIndex, length);
						var foundVar = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(n => n.Name == varName).FirstOrDefault();
						if (foundVar != null)
						{
							this.LampElement.LampDataGuid = foundVar.GuidAsString;
						}
					}
					else if (LampElement != null)
					{
						LampElement.LampDataGuid = string.Empty;
					}
				}
				else if (LampElement != null)
				{
					LampElement.LampDataGuid = string.Empty;
				}
			}
			var statics = this.StaticForegroundPrimitives.Union(this.StaticBackgroundPrimitives);
			foreach (var staticPrimitive in statics)
			{
				if (staticPrimitive is ImagePrimitive imagePrimitive)
				{
					// Static image primitives get their image data from the package.
					ImageWidgetBase.LoadImage(package, imagePrimitive, ImagePrimitive.ImageValueProperty);
				}
			}
			if (LampElement != null)
				LampElement.ListBinding?.ImportItem(package, exportItem, reprocessItems, nameShifts);
		}

		/// <summary>
		/// Resolves the font group guid held in property against the project. If the package lacks
		/// that group, nothing changes. A resident group with the same name takes over by guid;
		/// otherwise the packaged group is adjusted and added to the project.
		/// </summary>
		protected void ImportFont(ExportPackage package, EntityProperty property)
        {
			Arg.ValidateNotNull(nameof(package), package);
			Arg.ValidateNotNull(nameof(property), property);

			// This serializer is used only to read and write the property's value, which is cast
			// to the group's guid string.
			var serializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

			var fontGroup = (string)property.GetValue(this, serializer);
			var packagedFontGroup = package.SecondaryItems.Where(n => n is FontGroup && (n as FontGroup).GuidAsString == fontGroup).FirstOrDefault() as FontGroup;
			if (packagedFontGroup == null)
				return; //this field is null

			var residentFont = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.Where(n => packagedFontGroup != null && n != null && n.Name == packagedFontGroup.Name).FirstOrDefault();
			if (residentFont != null)
			{
				property.SetValue(this, residentFont.GuidAsString, serializer);
			}
			else
			{
				var defaultFontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.First();

                var fontsToDelete = new List<FontGroupFont>();
				foreach (var importedFont in packagedFontGroup.Fonts)
                {
					// Fonts in languages the project lacks are dropped, and missing languages get
					// copies of the default font renamed to the first packaged font (the first
					// dropped one when none is left). This needs at least one resident group.
					if(defaultFontGroup.Fonts.All(x => x.Language != importedFont.Language))
                    {
						fontsToDelete.Add(importedFont);
                    }
                }

                foreach(var fontToDelete in fontsToDelete)
                {
					packagedFontGroup.Fonts.Remove(fontToDelete);
                }

				foreach(var resFont in defaultFontGroup.Fonts)
                {
					if(packagedFontGroup.Fonts.All(x=> x.Language != resFont.Language))
                    {
						var newFont = resFont.Copy<FontGroupFont>(true);
						newFont.Name = (packagedFontGroup.Fonts.FirstOrDefault() ?? fontsToDelete.FirstOrDefault() ?? resFont).Name;
						packagedFontGroup.Fonts.Add(newFont);
					}
				}

				// The packaged group keeps its own guid, so the property's unchanged value now
				// resolves inside the project.
				ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.Add(packagedFontGroup);
			}
		}
    }
}
