/*
 * Declares the static EntityProperty descriptors behind PositionedObject's stored values. Each one
 * pairs a numeric ordinal and a property name with a grid label, group, display order, numeric
 * limits, help text and the serializer formats that write it. The class's accessors read and write
 * through GetValue and SetValue with these descriptors. OnAddEditableProperty compares grid
 * entries against their PropertyName to hide some of them or tie them to touch support.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Immutable;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    partial class PositionedObject
    {
		#region Ordinals 100 - 199

		/// <summary>
		/// Options to see widget in gauges
		/// </summary>
		public static readonly EntityProperty IncludeInProgrammingProperty = new(200, nameof(IncludeInProgramming), "Include in Programming", "(Name)")
		{
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
			DisplayOrdinal = 199,
			IsAdvanced = true,
			HelpText = "Show this object in State Actions and Scripting",
		};

		#endregion

		#region Ordinals 200 - 299

		/// <summary>
		/// X and Y keep whole pixels (DecimalPlaces 0) and accept -9999 to 9999, so a position may
		/// be negative, unlike Width and Height, whose lower limit is 0.
		/// </summary>
		public static readonly EntityProperty XProperty = new(201, nameof(X), "X Position", "(Position)")
		{
			DisplayOrdinal = 200,
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = -9999,
			HelpText = "X Position.  Origin is bottom left."
		};

		public static readonly EntityProperty YProperty = new(202, nameof(Y), "Y Position", "(Position)")
		{
			DisplayOrdinal = 201,
			DecimalPlaces = 0,
			MaxValue = 9999,
			MinValue = -9999,
			HelpText = "Y Position.  Origin is bottom left."
		};

		/// <summary>
		/// DisplayOrdinal 300 and 301 sort Width and Height after X and Y (200 and 201) inside the
		/// "(Position)" group.
		/// </summary>
		public static readonly EntityProperty WidthProperty = new(203, nameof(Width), "Width", "(Position)")
		{
			DisplayOrdinal = 300,
			MinValue = 0,
			MaxValue = 9999,
			HelpText = "Width of the widget in pixels",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
		};

		public static readonly EntityProperty HeightProperty = new(204, nameof(Height), "Height", "(Position)")
		{
			DisplayOrdinal = 301,
			MinValue = 0,
			MaxValue = 9999,
			HelpText = "Height of the widget in pixels",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
		};

		/// <summary>
		/// Visible carries no label or group and is kept out of the property grid by
		/// OnAddEditableProperty. It is only written in the ConfigToolFormat (XML) and large
		/// device formats.
		/// </summary>
		public static readonly EntityProperty VisibleProperty = new(207, nameof(Visible), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

		/// <summary>
		/// Setting DisplayName through the class property also rewrites references to the old
		/// identifier in every script of the current programming configuration.
		/// </summary>
		public static readonly EntityProperty DisplayNameProperty = new(208, nameof(DisplayName), "Display Name", "(Name)")
		{
			HelpText = "Name of this object for use in scripting and actions",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
		};

		/// <summary>
		/// The Group accessor substitutes "(Not Grouped)" when this value is null or empty, and
		/// GroupID hashes that text together with the page.
		/// </summary>
		public static readonly EntityProperty GroupProperty = new(209, nameof(Group), "Group", "(Name)")
		{
			IsAdvanced = true,
			HelpText = "Group this object by the entered text",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
		};

		/// <summary>
		/// The parentheses in the label are part of the text, like the "(Position)" and "(Name)"
		/// group names.
		/// </summary>
		public static readonly EntityProperty DesignerLockedProperty = new(210, nameof(DesignerLocked), "(Designer Locked)", "(Position)")
		{
			HelpText = "Do not allow this object to be selected with the mouse in the design surface",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
		};

		/// <summary>
		/// Built with the format-only constructor, so label and group are set in the initializer
		/// instead. Any grid entry whose name contains "Rotation" is hidden for ApplicationWidget
		/// and VideoWidget, and that match also covers both pin properties.
		/// </summary>
		public static readonly EntityProperty RotationProperty = new(211, nameof(Rotation), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			IsAdvanced = true,
			DisplayOrdinal = 400,
			Label = "Rotation",
			Group = "(Position)",
			MaxValue = 360,
			MinValue = 0,
			HelpText = "Rotate the entire Screen Object the specified amount"
		};

		/// <summary>
		/// The pin coordinates are limited to 0 to 800 rather than the -9999 to 9999 range used for
		/// X and Y.
		/// </summary>
		public static readonly EntityProperty RotationPinXProperty = new(212, nameof(RotationPinX), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			IsAdvanced = true,
			DisplayOrdinal = 401,
			Label = "Rotation Pin X",
			Group = "(Position)",
			MaxValue = 800,
			MinValue = 0,
			HelpText = "Rotate the entire Screen Object about the specified coordinate"
		};

		public static readonly EntityProperty RotationPinYProperty = new(213, nameof(RotationPinY), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			IsAdvanced = true,
			DisplayOrdinal = 402,
			Label = "Rotation Pin Y",
			Group = "(Position)",
			MaxValue = 800,
			MinValue = 0,
			HelpText = "Rotate the entire Screen Object about the specified coordinate"
		};

		#endregion

		#region Ordinals 220 - 299

		/// <summary>
		/// Primitives is written only in the large device format and is hidden from the grid.
		/// GenerateDrawingPrimitives removes and rebuilds its contents, and in the small device
		/// format its contents are flattened into PrimitiveData.
		/// </summary>
		public static readonly EntityProperty PrimitivesProperty = new(227, nameof(Primitives), SerializerFormats.LargeDeviceFormat);

		/// <summary>
		/// PrimitiveData is filled only while serializing in the small device format and is cleared
		/// again once serialization completes.
		/// </summary>
		public static readonly EntityProperty PrimitiveDataProperty = new(228, nameof(PrimitiveData), SerializerFormats.SmallDeviceFormat);

		/// <summary>
		/// No SerializationType is set here. This descriptor backs MinimumRange, MaximumRange,
		/// ShowInDesigner, unit conversion and the simulated visibility test.
		/// </summary>
		public static readonly EntityProperty LampElementProperty = new(229, nameof(LampElement))
		{
			DisplayOrdinal = 0,
			Label = "Visible Condition",
			Group = "Advanced Features",
		};

		/// <summary>
		/// Copies of these primitives are placed in Primitives ahead of the subclass-generated
		/// ones. The grid hides this entry for ApplicationWidget, VideoWidget, TextGauge and
		/// SmartTextGauge.
		/// </summary>
		public static readonly EntityProperty StaticBackgroundPrimitivesProperty = new(231, nameof(StaticBackgroundPrimitives), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			IsAdvanced = true,
			DisplayOrdinal = 3,
			Label = "Background Primitives",
			Group = "Advanced Features",
		};

		/// <summary>
		/// Copies of these primitives are added after the subclass-generated ones, so they end up
		/// above them in Primitives.
		/// </summary>
		public static readonly EntityProperty StaticForegroundPrimitivesProperty = new(232, nameof(StaticForegroundPrimitives), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
		{
			IsAdvanced = true,
			DisplayOrdinal = 4,
			Label = "Foreground Primitives",
			Group = "Advanced Features",
		};

		/// <summary>
		/// ShowTouched and the four touch actions appear in the grid only when the current hardware
		/// reports touch support, and multi-edit is turned off for them.
		/// </summary>
		public static readonly EntityProperty ShowTouchedProperty = new(233, nameof(ShowTouched), "Show Touched", "(Position)")
		{
			IsAdvanced = true,
			HelpText = "Show widget in a touched state",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
		};

        /// <summary>
        /// Reserved is always hidden from the property grid and is only written in the
        /// ConfigToolFormat (XML) and large device formats.
        /// </summary>
        public static readonly EntityProperty ReservedProperty = new(234, nameof(Reserved), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);


        /// <summary>
        /// DisplayOrdinal 1 to 4 orders the four touch actions inside "(Touch Actions)". OnValidate
        /// validates each action that is set.
        /// </summary>
        public static readonly EntityProperty TouchActionProperty = new(235, nameof(TouchAction))
		{
			IsAdvanced = true,
			DisplayOrdinal = 1,
			Label = "Touch Action",
			Group = "(Touch Actions)",
			HelpText = "Defines what to trigger in response to a completed Touch Start and Touch Release.",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
		};

		/// <summary>
		/// The start, continue and release actions share TouchAction's group and formats and differ
		/// only in ordinal, label and help text.
		/// </summary>
		public static readonly EntityProperty TouchActionStartProperty = new(236, nameof(TouchActionStart))
		{
			IsAdvanced = true,
			DisplayOrdinal = 2,
			Label = "Touch Action - Start",
			Group = "(Touch Actions)",
			HelpText = "Defines what to trigger when a user touches this object",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
		};

		public static readonly EntityProperty TouchActionContinueProperty = new(237, nameof(TouchActionContinue))
		{
			IsAdvanced = true,
			DisplayOrdinal = 3,
			Label = "Touch Action - Continue",
			Group = "(Touch Actions)",
			HelpText = "Defines what to trigger when a user continues to touch this object",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
		};

		public static readonly EntityProperty TouchActionReleaseProperty = new(238, nameof(TouchActionRelease))
		{
			IsAdvanced = true,
			DisplayOrdinal = 4,
			Label = "Touch Action - Release",
			Group = "(Touch Actions)",
			HelpText = "Defines what to trigger when a user stops touching this object",
			SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat
		};



        #endregion
    }
}
