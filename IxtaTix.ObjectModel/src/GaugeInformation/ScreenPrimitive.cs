/*
 * Forms the abstract base of the gauge primitives, keeping visibility, touch, rotation, language
 * and animator settings as entity properties and running the shared draw sequence. Draw filters a
 * primitive by the current drawing mode and language and lets each animator run BeforeDraw. It
 * then wraps the subclass's OnDraw in an optional rotation about the pin point and runs each
 * AfterDraw. The constructor and BuildPrimitive set defaults, and OnAddEditableProperty shapes
 * what the editor offers. DrawingModeProperty merges drawing and touch modes when the value is
 * read for a serializer of a format other than the ConfigToolFormat.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.DrawingEngine;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using System;
using System.ComponentModel;
using System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
	public abstract class ScreenPrimitive : EntityBase, INotCacheable
	{
		/// <summary>
		/// Outside the ConfigToolFormat (XML) this property serializes DrawingMode and TouchMode
		/// combined into one value, so the touch flags are persisted through this property even
		/// though TouchModeProperty itself is written only in the ConfigToolFormat.
		/// </summary>
		public static readonly DrawingModeProperty DrawingModeProperty = new DrawingModeProperty(101, nameof(DrawingMode))
		{ 
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
			Label = "Drawing Mode",
			Group = "(Visible)",
			HelpText = "Specify if primitive shows during night or day or both."
		};
		public static readonly EntityProperty AnimatorsProperty = new EntityProperty(103, nameof(Animators), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty RotationProperty = new EntityProperty(104, nameof(Rotation), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			Label = "Rotation",
			Group = "(Rotation)",
			MaxValue = 360,
			MinValue = 0,
			HelpText = "Rotate the entire Screen Object the specified amount"
		};
		public static readonly EntityProperty RotationPinXProperty = new EntityProperty(105, nameof(RotationPinX), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			Label = "Rotation Pin X",
			Group = "(Rotation)",
			MaxValue = 800,
			MinValue = 0,
			HelpText = "Rotate the entire Screen Object about the specified coordinate"
		};
		public static readonly EntityProperty RotationPinYProperty = new EntityProperty(106, nameof(RotationPinY), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			Label = "Rotation Pin Y",
			Group = "(Rotation)",
			MaxValue = 800,
			MinValue = 0,
			HelpText = "Rotate the entire Screen Object about the specified coordinate"
		};
		public static readonly EntityProperty LanguageProperty = new EntityProperty(108, nameof(Language), SerializerFormats.ConfigToolFormat);
		public static readonly EntityProperty LanguageIdProperty = new EntityProperty(109, nameof(LanguageId), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
		public static readonly EntityProperty TouchModeProperty = new EntityProperty(110, nameof(TouchMode), SerializerFormats.ConfigToolFormat)
		{
			Label = "Touch Mode",
			Group = "(Visible)",
			HelpText = "Specify if primitive shows during Touch.",
		};



		/// <summary>
		/// Returns the runtime type name, for example "RectanglePrimitive" for a rectangle.
		/// </summary>
		public string Description => GetType().Name;
		/// <summary>
		/// These two are ordinary auto-properties, held outside the GetValue/SetValue store used by
		/// the other properties here.
		/// </summary>
		public bool DrawActive { get; set; }
		public Color BlendColor { get; set; }
		public EntityCollection<ScreenPrimitiveAnimator> Animators
		{
			get { return GetValue<EntityCollection<ScreenPrimitiveAnimator>>(AnimatorsProperty); }
			set { SetValue(AnimatorsProperty, value); }
		}

		public string Language
		{
			get { return GetValue<string>(LanguageProperty); }
			// Setting Language also recomputes LanguageId as the position, in the current
			// configuration's language list, of the language GetLanguage returns for the new name.
			// This reaches ConfigurationService.CurrentConfiguration on every set, including the
			// one in the constructor.
			set { SetValue(LanguageProperty, value); LanguageId = ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages.IndexOf(ConfigurationService.CurrentConfiguration.CultureConfiguration.GetLanguage(Language)); }
		}

		public int LanguageId
		{
			get { return GetValue<int>(LanguageIdProperty); }
			set { SetValue(LanguageIdProperty, value); }
		}
		public DrawingMode TouchMode
		{
			get { return GetValue<DrawingMode>(TouchModeProperty); }
			set { SetValue(TouchModeProperty, value); }
		}
		public DrawingMode DrawingMode
		{
			get { return GetValue<DrawingMode>(DrawingModeProperty); }
			set { SetValue(DrawingModeProperty, value); }
		}
		/// <summary>
		/// Because Language is set here, a current configuration with culture settings must exist
		/// before any primitive is created. DrawingMode is not set here and keeps whatever the
		/// store returns until BuildPrimitive runs.
		/// </summary>
		protected ScreenPrimitive()
		{
			Language = string.Empty;
			DrawActive = true;
			TouchMode = DrawingMode.NotTouched | DrawingMode.Touched;  
			Animators = new EntityCollection<ScreenPrimitiveAnimator>();
		}

		public float Rotation
		{
			get { return GetValue<float>(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}

		public float RotationPinX
		{
			get { return GetValue<float>(RotationPinXProperty); }
			set { SetValue(RotationPinXProperty, value); }
		}

		public float RotationPinY
		{
			get { return GetValue<float>(RotationPinYProperty); }
			set { SetValue(RotationPinYProperty, value); }
		}

		public override bool IgnoreInChangeNotification => true;

		/// <summary>
		/// HasFlag requires every bit of currentMode to be present in DrawingMode, so a combined
		/// mode like Day | Touched passes only if the stored value holds both bits. An empty
		/// Language shows the primitive in every language; any other value must equal
		/// CultureConfiguration.CurrentLanguage.
		/// </summary>
		public void Draw(IDrawingEngine drawingEngine, DrawingMode currentMode)
		{
			Arg.ValidateNotNull(nameof(drawingEngine), drawingEngine);

			if (DrawingMode.HasFlag(currentMode) == true)
			{
				if(Language == string.Empty || Language == CultureConfiguration.CurrentLanguage)
				{

					foreach (ScreenPrimitiveAnimator animator in Animators)
					{
						// Each animator receives the parent cast to PositionedObject, which is
						// null when the parent is missing or of another type.
						animator.BeforeDraw(drawingEngine, Parent as PositionedObject);
					}

					// Rotation is read again after OnDraw, so it must not change during OnDraw, or
					// the pushed transform and the pop would no longer pair.
					if (Rotation != 0)
					{
						drawingEngine.PushRotateTransform(Rotation, RotationPinX, RotationPinY);
					}

					OnDraw(drawingEngine);

					if (Rotation != 0)
					{
						drawingEngine.PopTransform();
					}

					// AfterDraw runs outside the rotation, after the transform has been popped.
					foreach (ScreenPrimitiveAnimator animator in Animators)
					{
						animator.AfterDraw(drawingEngine, Parent as PositionedObject);
					}
				}
			}
		}

		protected virtual void OnDraw(IDrawingEngine drawingEngine)
		{
		}

		/// <summary>
		/// Returns false without consulting the base for the animator and language properties. For
		/// TouchMode it returns whether the hardware supports touch instead of the base result.
		/// </summary>
		protected override bool OnAddEditableProperty(PropertyEditInfo info)
		{
			if (info.PropertyName == AnimatorsProperty.PropertyName ||
				info.PropertyName == LanguageProperty.PropertyName ||
				info.PropertyName == LanguageIdProperty.PropertyName)
			{
				//do  nothing for these
				return false;
			}

			//get the drawing mode property and update the list values
			//to the current values for ScreenPrimitive
			if (info.PropertyName == DrawingModeProperty.PropertyName )
			{
				// Only the two single modes are offered; there is no combined Day and Night entry,
				// even though the value is a flag set.
				ConfigListItemCollection list = new ConfigListItemCollection()
				{
					new ConfigListItem("Day", DrawingMode.Day),
					new ConfigListItem("Night", DrawingMode.Night)
				};
				info.UpdateDropDownValues(list);
			}
			//get the touch mode property and update the list values
			//to the current values for ScreenPrimitive
			if (info.PropertyName == TouchModeProperty.PropertyName)
			{
				ConfigListItemCollection list = new ConfigListItemCollection()
				{
					new ConfigListItem("Touched or Not Touched", DrawingMode.Touched | DrawingMode.NotTouched),
					new ConfigListItem("Not Touched", DrawingMode.NotTouched),
					new ConfigListItem("Touched", DrawingMode.Touched)
				};
				info.UpdateDropDownValues(list);
				return ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.SupportsTouch;
			}

			return base.OnAddEditableProperty(info);
		}
		/// <summary>
		/// New primitives draw by day only and respond in both touch states. The shown overrides
		/// call this first and then add their own defaults.
		/// </summary>
		public virtual void BuildPrimitive()
		{
			DrawingMode = DrawingMode.Day;
			TouchMode = DrawingMode.NotTouched | DrawingMode.Touched;
		}
	}

	public class DrawingModeProperty : EntityProperty
	{
		public DrawingModeProperty(int ordinal, string propertyName) : base(ordinal, propertyName) {}

		/// <summary>
		/// Throws ArgumentNullException for a null entity or serializer. For the ConfigToolFormat
		/// it defers to the base, returning the stored DrawingMode alone.
		/// </summary>
		public override object GetValue(EntityBase entity, EntityDataSerializer serializer)
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}
			if (serializer == null)
			{
				throw new ArgumentNullException(nameof(serializer));
			}
			if (serializer.Format == SerializerFormats.ConfigToolFormat)
			{
				return base.GetValue(entity, serializer);
			}
			// With a format other than the ConfigToolFormat the stored value is the bitwise union of both
			// modes, e.g. Day with both touch states gives Day | Touched | NotTouched.
			return ((ScreenPrimitive)entity).DrawingMode | ((ScreenPrimitive)entity).TouchMode;
		}
	}
}
