/*
 * Defines the enumerations and container interfaces used to lay out and draw gauges and screens.
 * The container interfaces expose drawable PositionedObject layers (background, children and
 * foreground), a single contained object, or smart-object primitives. The flag enums combine by
 * bitwise OR. BarDrawModes and CurvedBarModes use separate bit positions, so they can share one
 * integer without overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.Json.Serialization;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.ActivityProgramming;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    #region Enums

    /// <summary>
    /// None is -1, so the default value 0 of an Alignment means Center, not None.
    /// </summary>
    public enum Alignment : int
    {
        None = -1,
        Center = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4
    }

    /// <summary>
    /// One value combines a tick side with a sweep direction; for example, TicksNear | SweepRight
    /// is 5.
    /// </summary>
    [Flags]
    public enum BarDrawModes
    {
        None = 0,
        TicksNear = 1,
        TicksFar = 2,
        SweepRight = 4,
        SweepLeft = 8,
        SweepUp = 16,
        SweepDown = 32
    }

    public enum BrushType
    {
        Solid,
        Gradient,
        Radial
    }

    /// <summary>
    /// These use bits 6 and 7, above BarDrawModes' highest bit (32, bit 5). For example, SweepUp |
    /// CircleLeft is 16 + 64 = 80, and each part can still be read back with a mask.
    /// </summary>
    [Flags]
    public enum CurvedBarModes
    {
        None = 0,
        CircleLeft = 1 << 6,
        CircleRight = 1 << 7
    }

    //used to draw PositionedObjects differently based on the mode that they are in
    public enum DrawingMode
    {
        /// <summary>
        /// Every value except DayAndNight is a single bit, so modes combine with | and are tested
        /// with &amp;.
        /// </summary>
        None = 0,
        Day = 1 << 0,
        Night = 1 << 1,
        Touched = 1 << 2,
        NotTouched = 1 << 3,
        // A selection pass, the editor's fixed-primitive mode, the device generator and the boot image.
        Selection = 1 << 4,
        DisableChanges = 1 << 5,
        Generator = 1 << 6,
        BootImage = 1 << 7,
        /// <summary>
        /// Equals 3, the OR of Day and Night.
        /// </summary>
        DayAndNight = Day | Night
    }

    public enum DrawingPlatform
    {
        None,
        WPFWindows,
    }

    public enum GripType : int
    {
        All = 0,
        None = 1
    }
    /// <summary>
    /// IsEmpty and EmptyColor describe what to show when there is no content; DrawingSize gives the
    /// drawing area's size.
    /// </summary>
    public interface IScreenDesignerBackground : IxtaTix.ObjectModel.Framework.IEntity
    {
        Color EmptyColor { get; }
        bool IsEmpty { get; }
        DrawingSize DrawingSize { get; }
    }
    /// <summary>
    /// Background and Children are editable collections, while Foreground is only enumerable.
    /// </summary>
    public interface IScreenObjectContainer : IScreenDesignerBackground, IxtaTix.ObjectModel.Framework.IEntity
    {
        string DisplayName { get; }
        bool Clip { get; }
        EntityCollection<PositionedObject> Background { get; }
        EntityCollection<PositionedObject> Children { get; }
        IEnumerable<PositionedObject> Foreground { get; }
    }

    public interface IScreenObjectMirror : IxtaTix.ObjectModel.Framework.IEntity
    {
        bool Mirror { get; }
    }

    public interface ISingleScreenObjectContainer : IScreenDesignerBackground, IxtaTix.ObjectModel.Framework.IEntity
    {
        /// <summary>
        /// Wraps exactly one PositionedObject rather than layered collections.
        /// </summary>
        PositionedObject ContainedPositionedObject { get; }
    }
    public interface ISmartObject : IxtaTix.ObjectModel.Framework.IEntity
    {
        /// <summary>
        /// CurrentSelectorID chooses the active state among the object's Primitives.
        /// </summary>
        int CurrentSelectorID { get; }
        EntityCollection<ScreenPrimitive> Primitives { get; }
    }

    public enum KeyType
    {
        Character,
        Backspace,
        Clear,
        SwapKeyboard,
        Cancel,
        Accept,
        SingleSpace
    }

    public enum LampType
    {
        Variable,
        List,
        Expression
    }

    public enum LayerPosition
    {
        Foreground,
        Background
    }

    public enum ListOrientation
    {
        TopBottom,
        LeftRight
    }

    /// <summary>
    /// The numbers identify the separate parts that make up a rotary gauge.
    /// </summary>
    public enum RotaryPathID : int
    {
        MajorTickMarks = 0,
        MinorTickMarks = 1,
        TextLabels = 2,
        UnitLabel = 3,
        Needle = 4,
        Backplate = 5,
        Border = 6,
        Zone = 7,
    }

    /// <summary>
    /// Values 0 and 1 format a number; values 2 to 10 format time, with Trimmed variants of each
    /// time format.
    /// </summary>
    public enum TextGaugeFormat : int
    {
        ShowNumber = 0,
        ShowInHex = 1,
        // Time Formats:
        TimeInHMS = 2,
        TimeInHM = 3,
        TimeInHMSAmPm = 4,
        TimeInHMAmPm = 5,
        TimeInHHHM = 6,
        TimeInHMSTrimmed = 7,
        TimeInHMTrimmed = 8,
        TimeInHMSAmPmTrimmed = 9,
        TimeInHMAmPmTrimmed = 10,
    }
    /// <summary>
    /// The stored values are 0 and 2, and the Description attributes supply display text.
    /// </summary>
    public enum VideoDecoder
    {
        [Description("Decoder 1")]
        Decoder1 = 0,
        [Description("Decoder 2")]
        Decoder2 = 2
    }
    #endregion Enums
}
