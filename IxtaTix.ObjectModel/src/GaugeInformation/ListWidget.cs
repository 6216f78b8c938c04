/*
 * Models a scrollable list widget for the screen designer, whose settings are EntityProperty
 * values read and written through GetValue and SetValue. It also holds a selected-row template, a
 * not-selected-row template, scroll bar pieces and elastic end pieces as child widgets. When
 * drawing primitives are generated, the widget places those pieces inside its own Width and
 * Height. In day mode, when bound to a list, it also rebuilds Children as deep copies of the
 * not-selected template stacked to fill the area. Serialization derives ListType and
 * DisabledColumnOffset from the list definition that SelectedList names, and the property editor
 * fills drop-downs from the configuration's lists. Export, import, font and image gathering pass
 * through to the held widgets so their resources travel with the list.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxtaTix.Core.ProtoConduit;
using ListManagerType = IxtaTix.Core.ProtoConduit.ListManagerType;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Programming.Structures;

namespace IxtaTix.ObjectModel.GaugeInformation
{    
    /// <summary>
    /// A positioned designer object that acts as a screen object container and designer background.
    /// All of its persisted settings live in the static EntityProperty descriptors below rather
    /// than in instance fields, so each property accessor is only a typed GetValue or SetValue call
    /// keyed by its descriptor.
    /// </summary>
    public class ListWidget : PositionedObject, IScreenObjectContainer, IScreenDesignerBackground, IEntity
    {
        /// <summary>
        /// Shared entity class descriptor for every ListWidget instance, created once when the type
        /// is first used.
        /// </summary>
        public static readonly EntityClass ApplicationWidgetClass = new EntityClass("ListWidget");

        #region Properties

        /// <summary>
        /// Children of the container
        /// </summary>
        public static readonly EntityProperty ChildrenProperty = new EntityProperty(296, nameof(Children))
        {
            Label = "Container Editor",
            Group = "Advanced Features",
            HelpText = "Edit the container widget contents"
        };

        /// <summary>
        /// True to clip to the container area
        /// </summary>
        public static readonly EntityProperty ClipProperty = new(297, nameof(Clip), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Group = "Advanced Features",
            HelpText = "Set to true to prevent drawing outside the bounds of the container."
        };

        /// <summary>
        /// Flow Layout Mode
        /// </summary>
        public static readonly EntityProperty HorizontalFlowLayoutProperty = new(298, nameof(HorizontalFlowLayout), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Group = "Advanced Features",
            HelpText = "Set flow layout style for this container.  Causes children to be aligned against edge.",
            Label = "Horizontal Flow"
        };

        /// <summary>
        /// Flow Layout Mode
        /// </summary>
        public static readonly EntityProperty VerticalFlowLayoutProperty = new(299, nameof(VerticalFlowLayout), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            Group = "Advanced Features",
            HelpText = "Set flow layout style for this container.  Causes children to be aligned against edge.",
            Label = "Horizontal Flow"
        };

        /// <summary>
        /// Not selected container
        /// </summary>
        public static readonly EntityProperty NotSelectedContainerWidgetProperty = new(301, nameof(NotSelectedContainerWidget), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            DisplayOrdinal = 2,
            Label = "Not Selected Container",
            Group = "Row Configuration",
            HelpText = "This container is the template for non-selected rows."
        };

        /// <summary>
        /// Show Elastic Scrolling.
        /// </summary>
        public static readonly EntityProperty ShowElasticScrollingProperty = new(304, nameof(ShowElasticScrolling))
        {
            DisplayOrdinal = 0,
            Label = "Use Elastic Scrolling",
            Group = "Scrolling Configuration",
            HelpText = "Enable Elastic Scroll Boundries"
        };

        /// <summary>
        /// Scroll top primitives
        /// </summary>
        public static readonly EntityProperty ElasticScrollingTopProperty = new(305, nameof(ElasticScrollingTop))
        {
            DisplayOrdinal = 1,
            Label = "Min Scroll Primitives",
            Group = "Scrolling Configuration",
            HelpText = "Shown When user Scrolls against the top with elastic scrolling."
        };

        /// <summary>
        /// Scroll Bottom primitives
        /// </summary>
        public static readonly EntityProperty ElasticScrollingBottomProperty = new(306, nameof(ElasticScrollingBottom))
        {
            DisplayOrdinal = 2,
            Label = "Max Scroll Primitives",
            Group = "Scrolling Configuration",
            HelpText = "Shown When user Scrolls against the bottom with elastic scrolling."
        };

        /// <summary>
        /// Orientation Property - vertical or horizontal scrolling
        /// </summary>
        public static readonly EntityProperty OrientationProperty = new(307, nameof(Orientation))
        {
            DisplayOrdinal = 2,
            Label = "Orientation",
            Group = "Options",
            HelpText = "Scroll top to bottom if true, otherwise scrolls left to right."
        };

        /// <summary>
        /// On Selected Event
        /// </summary>
        public static readonly EntityPointerProperty OnSelectedEventProperty = new(308, nameof(OnSelectedEvent))
        {
            DisplayOrdinal = 3,
            Label = "Selected Event",
            Group = "Options",
            HelpText = "Called when the selected item changes."
        };

        /// <summary>
        /// Bound List
        /// </summary>
        public static readonly EntityProperty SelectedListProperty = new(309, nameof(SelectedList), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            DisplayOrdinal = 1,
            Label = "Bound List",
            Group = "Options",
            HelpText = "List"
        };

        /// <summary>
        /// Type of the list managed by this widget
        /// </summary>
        public static readonly EntityProperty ListTypeProperty = new(310, nameof(ListType));
        
        /// <summary>
        /// Kinetic decay property
        /// </summary>
        public static readonly EntityProperty KineticDecayProperty = new(311, nameof(KineticDecay))
        {
            DisplayOrdinal = 5,
            DecimalPlaces = 4,
            MaxValue = 1,
            MinValue = 0,
            Label = "Kinetic Decay",
            Group = "Scrolling Configuration",
            HelpText = "Set to 0 to disable kinetic scrolling, 1 will scroll for ever.  Default of .98 will decelerate in 1-2 seconds."
        };

        /// <summary>
        /// Elastic Animation Factor property
        /// </summary>
        public static readonly EntityProperty ElasticAnimationFactorProperty = new(312, nameof(ElasticAnimationFactor))
        {
            DisplayOrdinal = 3,
            DecimalPlaces = 1,
            MaxValue = 10,
            MinValue = 0,
            Label = "Elastic Animation Factor",
            Group = "Scrolling Configuration",
            HelpText= "Determines how fast the elastic endpoints snap back to the end item."
        };

        /// <summary>
        /// Scroll Bar Background
        /// </summary>
        public static readonly EntityProperty ScrollBarBackgroundProperty = new(313, nameof(ScrollBarBackground))
        {
            DisplayOrdinal = 1,
            Label = "Background",
            Group = "ScrollBar Configuration",
            HelpText = "Primitives which define the scroll bar background."
        };

        /// <summary>
        /// Scroll Bar Thumb
        /// </summary>
        public static readonly EntityProperty ScrollBarThumbProperty = new(314, nameof(ScrollBarThumb))
        {
            DisplayOrdinal = 2,
            Label = "Thumb",
            Group = "ScrollBar Configuration",
            HelpText = "Primitives which define the scroll bar thumb (current window area.)"
        };

        /// <summary>
        /// Scroll Bar ShowAlways
        /// </summary>
        public static readonly EntityProperty ScrollBarShowAlwaysProperty = new(315, nameof(ScrollBarShowAlways))
        {
            DisplayOrdinal = 3,
            Label = "Show Always",
            Group = "ScrollBar Configuration",
            HelpText = "Show the scrollbar at all times, otherwise only shows while scrol is in progress."
        };

        /// <summary>
        /// Scroll Bar Padding
        /// </summary>
        public static readonly EntityProperty ScrollBarThumbPaddingProperty = new(316, nameof(ScrollBarThumbPadding))
        {
            DisplayOrdinal = 4,
            Label = "Thumb Padding",
            Group = "ScrollBar Configuration",
            HelpText = "Indicates how much to push the thumb object from the top, bottom and edge of the widget."
        };

        /// <summary>
        /// UnboundModeProperty
        /// </summary>
        public static readonly EntityProperty UnboundModeProperty = new(317, nameof(UnboundMode))
        {
            DisplayOrdinal = 1,
            Label = "Enable Unbound Mode",
            Group = "Row Configuration",
            HelpText = "Selected container will always show and scroll but list will be ignored."
        };

        /// <summary>
        /// DisabledColumnProperty
        /// </summary>
        public static readonly EntityProperty DisabledColumnProperty = new(318, nameof(DisabledColumn), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat)
        {
            DisplayOrdinal = 4,
            Label = "Disabled Column",
            Group = "Options",
            HelpText = "Column that determines whether the row can be selected."
        };

        /// <summary>
        /// DisabledColumnOffsetProperty
        /// </summary>
        public static readonly EntityProperty DisabledColumnOffsetProperty = new(319, nameof(DisabledColumnOffset), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

        /// <summary>
        /// DeadbandProperty
        /// </summary>
        public static readonly EntityProperty DeadbandProperty = new(320, nameof(Deadband))
        {
            DisplayOrdinal = 5,
            Label = "Deadband",
            Group = "Options",
            HelpText = "The number of pixels of dead space before the list begins scrolling."
        };

        /// <summary>
        /// DisabledValueProperty
        /// </summary>
        public static readonly EntityProperty DisabledValueProperty = new(321, nameof(DisabledValue))
        {
            DisplayOrdinal = 5,
            Label = "Disabled Value",
            Group = "Options",
            HelpText = "Value that indicates that the row is disabled."
        };

        /// <summary>
        /// Current Offset Property
        /// </summary>
        public static readonly EntityPointerProperty CurrentOffsetVariableProperty = new(322, nameof(CurrentOffsetVariable))
        {
            DisplayOrdinal = 6,
            Label = "Current Offset",
            Group = "Options",
            HelpText = "Variable that holds the current scroll position in pixels"
        };

        /// <summary>
        /// ReadOffsetVariable
        /// </summary>
        public static readonly EntityPointerProperty ReadOffsetVariableProperty = new(323, nameof(ReadOffsetVariable))
        {
            DisplayOrdinal = 6,
            Label = "Read Offset",
            Group = "Options",
            HelpText = "Variable that is read to update the current scroll position in pixels"
        };

        /// <summary>
        /// SelectedContainerWidget
        /// </summary>
        public static readonly EntityProperty SelectedContainerWidgetProperty = new(324, nameof(SelectedContainerWidget))
        {
            DisplayOrdinal = 1,
            Label = "Selected Container",
            Group = "Row Configuration",
            HelpText = "This container is the template for selected row."
        };

        #endregion

        #region Exposed Properties

        /// <summary> True if this list holds any background or child objects. </summary>
        public bool IsEmpty
        {
            // The sum counts Background, which builds a new collection on every call, plus the
            // stored Children collection, so in practice the result follows whatever the last
            // layout pass left in Children.
            get
            {
                return Background.Count() + Children.Count() > 0;
            }
        }

        /// <summary>
        /// Color of the placeholder block.
        /// </summary>
        public Color EmptyColor
        {
            get
            {
                // A fixed colour with alpha 50 out of 255, so the MediumOrchid placeholder draws
                // mostly transparent over whatever lies behind it.
                return Color.FromArgb(50, Color.MediumOrchid);
            }
        }

        /// <summary>
        /// Background for this container
        /// </summary>
        public EntityCollection<PositionedObject> Background
        {
            get
            {
                // Nothing is stored here: each read constructs a separate new collection, so items
                // added to the returned object are not kept by the widget.
                return new EntityCollection<PositionedObject>();
            }
        }

        /// <summary>
        /// Flow layout for this container
        /// </summary>
        public Alignment HorizontalFlowLayout
        {
            get
            {
                // Both flow layout settings are set to Alignment.None by the constructor and are
                // hidden from the property editor by OnAddEditableProperty, so they normally keep
                // that value.
                return GetValue<Alignment>(HorizontalFlowLayoutProperty);
            }
            set
            {
                SetValue(HorizontalFlowLayoutProperty, value);
            }
        }

        /// <summary>
        /// Flow layout for this container
        /// </summary>
        public Alignment VerticalFlowLayout
        {
            get
            {
                return GetValue<Alignment>(VerticalFlowLayoutProperty);
            }
            set
            {
                SetValue(VerticalFlowLayoutProperty, value);
            }
        }

        /// <summary>
        /// Represests the Position Number of the read offset
        /// </summary>
        public string ReadOffsetVariable
        {
            get
            {
                // Holds a variable reference as a string through an EntityPointerProperty; nothing
                // else in this class reads it, so its meaning comes from whatever consumes the
                // serialized widget.
                return GetValue<string>(ReadOffsetVariableProperty);
            }
            set
            {
                SetValue(ReadOffsetVariableProperty, value);
            }
        }

        /// <summary>
        /// Represests the Position Number of the current offset
        /// </summary>
        public string CurrentOffsetVariable
        {
            get
            {
                return GetValue<string>(CurrentOffsetVariableProperty);
            }
            set
            {
                SetValue(CurrentOffsetVariableProperty, value);
            }
        }
       

        /// <summary> Gets/Sets the Deadband property.  The point at which the scrolling list will scroll </summary>
        public int Deadband
        {
            get
            {
                // Set to 10 by the constructor; the value is only stored and serialized here and
                // is not used by the layout code in this class.
                return GetValue<int>(DeadbandProperty);
            }
            set
            {
                SetValue(DeadbandProperty, value);
            }
        }

        /// <summary> Gets/Sets a column which determines whether to disable a row </summary>
        public string DisabledColumn
        {
            get
            {
                // Holds a column key from the bound list definition; the editor drop-down stores
                // the column's GUID string, and SerializationStarted resolves it to
                // DisabledColumnOffset.
                return GetValue<string>(DisabledColumnProperty);
            }
            set
            {
                SetValue(DisabledColumnProperty, value);
            }
        }

        /// <summary> Gets/Sets a value which determines whether to disable a row </summary>
        public int DisabledValue
        {
            get
            {
                return GetValue<int>(DisabledValueProperty);
            }
            set
            {
                SetValue(DisabledValueProperty, value);
            }
        }

        /// <summary> Gets/Sets the column offset for the disabled column </summary>
        public int DisabledColumnOffset
        {
            get
            {
                // Derived value: the constructor sets -1, and SerializationStarted overwrites it
                // with the column offset only when both SelectedList and DisabledColumn resolve in
                // the current configuration.
                return GetValue<int>(DisabledColumnOffsetProperty);
            }
            set
            {
                SetValue(DisabledColumnOffsetProperty, value);
            }
        }

        /// <summary>
        /// When true, OnGenerateDrawingPrimitives leaves SelectedContainerWidget where the designer
        /// put it and builds no copied rows, and OnValidate no longer warns about a missing
        /// SelectedList.
        /// </summary>
        public bool UnboundMode
        {
            get
            {
                return GetValue<bool>(UnboundModeProperty);
            }
            set
            {
                SetValue(UnboundModeProperty, value);
            }
        }
        
        /// <summary>
        /// Pixel inset used when placing ScrollBarThumb: it offsets the thumb's Y from 0 and pushes
        /// its X in from the near edge (LeftRight) or the far edge (TopBottom).
        /// </summary>
        public int ScrollBarThumbPadding
        {
            get
            {
                return GetValue<int>(ScrollBarThumbPaddingProperty);
            }
            set
            {
                SetValue(ScrollBarThumbPaddingProperty, value);
            }
        }

        public bool ScrollBarShowAlways
        {
            get
            {
                return GetValue<bool>(ScrollBarShowAlwaysProperty);
            }
            set
            {
                SetValue(ScrollBarShowAlwaysProperty, value);
            }
        }

        /// <summary>
        /// One of four AdvancedWidget parts sized by UpdateSize from its own static background
        /// primitives on each day-mode layout pass, so its stored Width and Height are recalculated
        /// rather than edited.
        /// </summary>
        public AdvancedWidget ScrollBarBackground
        {
            get
            {
                return GetValue<AdvancedWidget>(ScrollBarBackgroundProperty);
            }
            set
            {
                SetValue(ScrollBarBackgroundProperty, value);
            }
        }

        public AdvancedWidget ScrollBarThumb
        {
            get
            {
                return GetValue<AdvancedWidget>(ScrollBarThumbProperty);
            }
            set
            {
                SetValue(ScrollBarThumbProperty, value);
            }
        }

        /// <summary>
        /// Constrained by its descriptor to 0 through 1 with four decimal places; the constructor
        /// default is 0.98.
        /// </summary>
        public float KineticDecay
        {
            get
            {
                return GetValue<float>(KineticDecayProperty);
            }
            set
            {
                SetValue(KineticDecayProperty, value);
            }
        }

        /// <summary>
        /// Constrained by its descriptor to 0 through 10 with one decimal place; the constructor
        /// default is 3.
        /// </summary>
        public float ElasticAnimationFactor
        {
            get
            {
                return GetValue<float>(ElasticAnimationFactorProperty);
            }
            set
            {
                SetValue(ElasticAnimationFactorProperty, value);
            }
        }

        /// <summary> Returns the Type of List being managed by this control </summary>
        public ListManagerType ListType
        {
            get
            {
                return GetValue<ListManagerType>(ListTypeProperty);
            }
            set
            {
                SetValue(ListTypeProperty, value);
            }
        }

        public bool Clip
        {
            get
            {
                return GetValue<bool>(ClipProperty);
            }
            set
            {
                SetValue(ClipProperty, value);
            }
        }
        /// <summary>
        /// Holds the key of a list definition; the editor drop-down writes the list's GUID string,
        /// and FindByKey in SerializationStarted and OnAddEditableProperty resolves it against the
        /// current configuration.
        /// </summary>
        public string SelectedList
        {
            get
            {
                return GetValue<string>(SelectedListProperty);
            }
            set
            {
                SetValue(SelectedListProperty, value);
            }
        }
        /// <summary>
        /// Stored as a pointer-style string reference; the descriptor's help text ties it to
        /// selection changes, but this class only stores it.
        /// </summary>
        public string OnSelectedEvent
        {
            get
            {
                return GetValue<string>(OnSelectedEventProperty);
            }
            set
            {
                SetValue(OnSelectedEventProperty, value);
            }
        }

        /// <summary>
        /// Designer icon taken from the assembly's resource table.
        /// </summary>
        public override System.Drawing.Image? Icon => Properties.Resources.table_row;

        /// <summary>
        /// Drives every placement choice in OnGenerateDrawingPrimitives: LeftRight lays rows out
        /// along X and centres the elastic pieces vertically, while any other value lays rows out
        /// along Y and centres them horizontally.
        /// </summary>
        public ListOrientation Orientation
        {
            get
            {
                return GetValue<ListOrientation>(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        public bool ShowElasticScrolling
        {
            get
            {
                return GetValue<bool>(ShowElasticScrollingProperty);
            }
            set
            {
                SetValue(ShowElasticScrollingProperty, value);
            }
        }

        public AdvancedWidget ElasticScrollingTop
        {
            get
            {
                return GetValue<AdvancedWidget>(ElasticScrollingTopProperty);
            }
            set
            {
                SetValue(ElasticScrollingTopProperty, value);
            }
        }

        public AdvancedWidget ElasticScrollingBottom
        {
            get
            {
                return GetValue<AdvancedWidget>(ElasticScrollingBottomProperty);
            }
            set
            {
                SetValue(ElasticScrollingBottomProperty, value);
            }
        }
        
        /// <summary>
        /// Template for the selected row; during bound layout it is pinned to X 0 and to Y = Height
        /// minus its own height, the same Y as the first copied row.
        /// </summary>
        public ContainerWidget SelectedContainerWidget
        {
            get
            {
                return GetValue<ContainerWidget>(SelectedContainerWidgetProperty);
            }
            set
            {
                SetValue(SelectedContainerWidgetProperty, value);
            }
        }

        /// <summary>
        /// Template for unselected rows; each day-mode layout deep-copies it once per row into
        /// Children, so edits to this template appear in the preview only after the next layout
        /// pass.
        /// </summary>
        public ContainerWidget NotSelectedContainerWidget
        {
            get
            {
                return GetValue<ContainerWidget>(NotSelectedContainerWidgetProperty);
            }
            set
            {
                SetValue(NotSelectedContainerWidgetProperty, value);
            }
        }

        #endregion

        #region Properties


        /// <summary> Description of this type </summary>
        public override string TypeDescription => "List Widget";
        /// <summary>
        /// Allows resizing from every grip, matching SetBounds, which accepts any width and height.
        /// </summary>
        public override GripType GripType => GripType.All;
        
        /// <summary> Child primitives </summary>
        public EntityCollection<PositionedObject> Children
        {
            get
            {
                return GetValue<EntityCollection<PositionedObject>>(ChildrenProperty);
            }
            private set
            {
                SetValue(ChildrenProperty, value);
            }
        }

        /// <summary>
        /// Forground objects
        /// </summary>
        public IEnumerable<PositionedObject> Foreground
        {
            get
            {

                // A new list is built on each read and always holds exactly three entries in this
                // order: the selected row template, the scroll bar background and the scroll bar
                // thumb.
                return new List<PositionedObject>()
                {
                    SelectedContainerWidget,
                    ScrollBarBackground,
                    ScrollBarThumb
                };
            }

        }

        /// <summary>
        /// Images.  Update based on background primitives
        /// </summary>
        public override List<ImageInstance> Images
        {
            get
            {
                // Starts from the base image list and appends to it, so the result includes the
                // base entries followed by those gathered here.
                var returnValue = base.Images;
                // Image primitives are collected from the two elastic end widgets, the two scroll
                // bar widgets and the selected row template, in that order; other primitive kinds
                // are skipped.
                foreach (var primitive in ElasticScrollingBottom.Primitives)
                {
                    if (primitive is ImagePrimitive)
                        returnValue.Add(((ImagePrimitive)primitive).ImageValueInstance);
                }
                foreach (var primitive in ElasticScrollingTop.Primitives)
                {
                    if (primitive is ImagePrimitive)
                        returnValue.Add(((ImagePrimitive)primitive).ImageValueInstance);
                }
                foreach (var primitive in ScrollBarBackground.Primitives)
                {
                    if (primitive is ImagePrimitive)
                        returnValue.Add(((ImagePrimitive)primitive).ImageValueInstance);
                }
                foreach (var primitive in ScrollBarThumb.Primitives)
                {
                    if (primitive is ImagePrimitive)
                        returnValue.Add(((ImagePrimitive)primitive).ImageValueInstance);
                }
                foreach (var primitive in SelectedContainerWidget.Primitives)
                {
                    if (primitive is ImagePrimitive)
                        returnValue.Add(((ImagePrimitive)primitive).ImageValueInstance);
                }

                // Image widgets directly inside the selected row template contribute both their
                // day and night image instances, so each such child adds two entries.
                foreach(var item in SelectedContainerWidget.Children)
                {
                    if (item is ImageWidget)
                    {
                        returnValue.Add(((ImageWidget)item).DayImageInstance);
                        returnValue.Add(((ImageWidget)item).NightImageInstance);
                    }
                }

                return returnValue;
            }
        }

        public override List<StringInstanceSet> Strings
        {
            get
            {
                // Extends the base string list only with the text values of the two elastic end
                // widgets' text primitives.
                var returnValue = base.Strings;
                foreach (var primitive in ElasticScrollingBottom.Primitives)
                {
                    if (primitive is TextPrimitive)
                        returnValue.Add(((TextPrimitive)primitive).TextValue);
                }
                foreach (var primitive in ElasticScrollingTop.Primitives)
                {
                    if (primitive is TextPrimitive)
                        returnValue.Add(((TextPrimitive)primitive).TextValue);
                }
                return returnValue;
            }
        }
        #endregion

        /// <summary>
        /// The four AdvancedWidget parts are assigned before anything that reads them, because
        /// Images, Strings, AddFonts and OnGenerateDrawingPrimitives dereference them without null
        /// checks.
        /// </summary>
        public ListWidget()
        {
            SupportsTouch = true;
            ElasticScrollingTop = new AdvancedWidget();
            ElasticScrollingBottom = new AdvancedWidget();
            ScrollBarBackground = new AdvancedWidget();
            ScrollBarThumb = new AdvancedWidget();
            ShowElasticScrolling = true;
            Clip = true;
            Height = 400;
            Width = 200;
            // 0.98 and 3 lie inside the 0–1 and 0–10 ranges declared on their descriptors.
            KineticDecay = 0.98f;
            ElasticAnimationFactor = 3;

            HorizontalFlowLayout = Alignment.None;
            VerticalFlowLayout = Alignment.None;

            // Both row templates start 55 by 200, so their width matches the widget's default
            // width of 200 and the default bound layout stacks rows by 55-pixel steps.
            SelectedContainerWidget = new ContainerWidget()
            {
                Height = 55,
                Width = 200,
                BackGroundColor_Day = Color.AliceBlue
            };
            NotSelectedContainerWidget = new ContainerWidget()
            {
                Height = 55,
                Width = 200,
                BackGroundColor_Day = Color.Honeydew
            };

            // Children is given an empty collection here because the layout pass calls Clear and
            // Add on it without a null check.
            Children = new EntityCollection<PositionedObject>();
            Orientation = ListOrientation.TopBottom;
            // -1 marks that no disabled column offset has been resolved yet; only
            // SerializationStarted or a direct set changes it.
            DisabledColumnOffset = -1;
            Deadband = 10;
        }

        /// <summary>
        /// Runs the base defaults, then restores part of the constructor state. Both row templates
        /// are replaced with fresh 55 by 200 containers, which discards any content the previous
        /// templates held. Scroll bar, elastic, decay and clip settings are not reset here.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            DisplayName = "ListWidget";
            SupportsTouch = true;
            ShowElasticScrolling = true;
            Height = 400;
            Width = 200;
            SelectedContainerWidget = new ContainerWidget()
            {
                Height = 55,
                Width = 200,
                BackGroundColor_Day = Color.AliceBlue
            };
            NotSelectedContainerWidget = new ContainerWidget()
            {
                Height = 55,
                Width = 200,
                BackGroundColor_Day = Color.Honeydew
            };
            Orientation = ListOrientation.TopBottom;
        }

        /// <summary>
        /// Returns before base validation when no collection is supplied. The cancellation source
        /// is not forwarded to the base call.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection? validationItems, System.Threading.CancellationTokenSource? cancellationTokenSource = null)
        {
            if (validationItems == null)
                return;
            base.OnValidate(validationItems);

            // Only a null SelectedList triggers the warning; an empty string counts as set.
            // Unbound mode removes the need for a list entirely.
            if (SelectedList == null && !UnboundMode)
                validationItems.Add(new ValidationError("Define the Bound List or Enable Unbound Mode for \"" + Name + "\"", "List Widget", ErrorLevel.Warning, this));
        }

        /// <summary>
        /// Lays out the widget's parts and, in day mode, regenerates the preview rows. Base
        /// primitives are generated first. The position and Children edits below then run with
        /// change notification and undo tracking suspended, and the finally block puts both back.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            // Both prior states are captured first so a nested call that already had suspension on
            // returns to on, not off.
            bool saveTrack = false;
            bool savePropTrack = EntityBase.SuspendChangeNotification;

            // SuspendChangeNotification is a static flag on EntityBase, so setting it affects
            // every entity until the finally block restores it.
            EntityBase.SuspendChangeNotification = true;
            var undoManager = FindUndoManager();
            // Undo tracking is only touched when an undo manager is found; otherwise saveTrack
            // keeps its false default and is never written back.
            if (undoManager?.UndoManager != null)
            {
                saveTrack = undoManager?.UndoManager?.SuspendUndoTracking ?? false;
                undoManager!.UndoManager!.SuspendUndoTracking = true;
            }

            try
            {
            // In bound mode the selected template is pinned to X 0 and Y = Height minus its
            // height. For example, Height 400 with a 55-high template gives Y 345. In unbound mode
            // its designer position is kept.
            if (!UnboundMode)
            {
                SelectedContainerWidget.X = 0;
                SelectedContainerWidget.Y = this.Height - SelectedContainerWidget.Height;
            }
            // Both templates generate primitives for the requested mode on every call, including
            // night passes, whereas the layout and row rebuild below run only for DrawingMode.Day.
            SelectedContainerWidget.GenerateDrawingPrimitives(modes, currentFrame);
            NotSelectedContainerWidget.GenerateDrawingPrimitives(modes, currentFrame);


            // Sizing and placement of the four auxiliary widgets and the Children rebuild happen
            // only on the day pass. A night-only call therefore reuses whatever the last day pass
            // produced.
            if (modes == DrawingMode.Day)
            {
                // Each part is sized from its own primitives before its X and Y are computed,
                // because the centring and edge formulas subtract the part's new Width and Height.
                UpdateSize(ElasticScrollingTop);
                // TopBottom centres the top piece with integer division: Width 200 and piece width
                // 40 give X = 100 − 20 = 80, and Y = Height − piece height puts it at the same
                // edge as the first row. LeftRight puts it at X 0, centred vertically.
                ElasticScrollingTop.X = Orientation == ListOrientation.LeftRight ? 0 : this.Width / 2 - ElasticScrollingTop.Width / 2;
                ElasticScrollingTop.Y = Orientation == ListOrientation.LeftRight ? this.Height / 2 - ElasticScrollingTop.Height / 2 : this.Height - ElasticScrollingTop.Height;
                
                // The bottom piece mirrors the top piece. TopBottom centres it horizontally at Y
                // 0. LeftRight puts it at X = Width minus its width, for example 200 − 30 = 170,
                // centred vertically.
                UpdateSize(ElasticScrollingBottom);
                ElasticScrollingBottom.X = Orientation == ListOrientation.LeftRight ? (this.Width - ElasticScrollingBottom.Width) : this.Width / 2 - ElasticScrollingBottom.Width / 2;
                ElasticScrollingBottom.Y = Orientation == ListOrientation.LeftRight ? this.Height / 2 - ElasticScrollingBottom.Height / 2 : 0;
                
                // The scroll bar background sits at Y 0 in both orientations. Its X is 0 for
                // LeftRight and the right edge for TopBottom, for example 200 − 12 = 188.
                UpdateSize(ScrollBarBackground);
                ScrollBarBackground.X = Orientation == ListOrientation.LeftRight ? 0 : this.Width - ScrollBarBackground.Width;
                ScrollBarBackground.Y = 0;
                
                // The thumb is inset by ScrollBarThumbPadding. In TopBottom, Width 200, thumb
                // width 8 and padding 2 give X = 200 − 8 − 2 = 190 and Y 2. In LeftRight, X equals
                // the padding.
                UpdateSize(ScrollBarThumb);
                ScrollBarThumb.X = Orientation == ListOrientation.LeftRight ? this.ScrollBarThumbPadding : this.Width - ScrollBarThumb.Width - this.ScrollBarThumbPadding;
                ScrollBarThumb.Y = this.ScrollBarThumbPadding;

                // Children is emptied on every day pass, so rows are always rebuilt from the
                // current template and never accumulate across calls, even in unbound mode.
                Children.Clear();

                if (!UnboundMode)
                {

                    //Calculate row count to adequately cover background.
                    int widgetRowCount;
                    // The +1 sits inside Math.Ceiling, adding one row beyond what the quotient
                    // needs. With Height 400 and row height 55: 400/55 ≈ 7.27, plus 1 is 8.27,
                    // ceiling 9 rows. A template width or height of 0 makes the decimal division
                    // throw DivideByZeroException, and the finally block still restores the flags.
                    if (Orientation == ListOrientation.LeftRight)
                    {
                        widgetRowCount = (int)Math.Ceiling((decimal)this.Width / (decimal)NotSelectedContainerWidget.Width + 1);
                    }
                    else
                    {
                        widgetRowCount = (int)Math.Ceiling((decimal)this.Height / (decimal)NotSelectedContainerWidget.Height + 1);
                    }

                    // variableLeft stays 0, so in TopBottom every row has X 0. variableTop is the
                    // Y of the first row, level with the selected template.
                    int variableLeft = 0;
                    int variableTop = this.Height - SelectedContainerWidget.Height;

                    // Each row is a fresh deep copy of the not-selected template. In TopBottom the
                    // Y steps down by the template height from variableTop: with 345 and 55, the
                    // rows sit at 345, 290, 235 and so on down to −95 for the ninth row. In
                    // LeftRight the X steps by the template width at a fixed Y.
                    for (int count = 0; count < widgetRowCount; count++)
                    {

                        ContainerWidget widget = NotSelectedContainerWidget.CopyDeep<ContainerWidget>(true, false);
                        widget.X = Orientation == ListOrientation.LeftRight ? (NotSelectedContainerWidget.Width * count) : variableLeft;
                        widget.Y = (Orientation == ListOrientation.LeftRight) ? variableTop : (variableTop - (NotSelectedContainerWidget.Height * count));
                        
                        Children.Add(widget);
                    }

                    // Every copied row has each VariableMappingEntityBase found in it disconnected
                    // before the row generates its day and night primitives, so the copies draw
                    // without the variable connections the template may carry.
                    foreach (var child in Children)
                    {
                        foreach (VariableMappingEntityBase placeholder in child.GatherEntities<VariableMappingEntityBase>(false))
                        {
                            placeholder.DisconnectVariable(false);
                        }
                        child.GenerateDrawingPrimitives(DrawingMode.Day, currentFrame);
                        child.GenerateDrawingPrimitives(DrawingMode.Night, currentFrame);
                    }
                   
                }


            }

            }
            finally
            {
                // Restore both flags on every exit, including when the layout above throws.
                EntityBase.SuspendChangeNotification = savePropTrack;
                if (undoManager?.UndoManager != null)
                {
                    undoManager!.UndoManager!.SuspendUndoTracking = saveTrack;
                }
            }
        }
        
        /// <summary>
        /// Recomputes a part's Width and Height from its primitives. Day and night primitives are
        /// regenerated first, then the furthest right and bottom edges of the static background
        /// rectangles, ellipses and images are taken. Other primitive kinds are ignored, and a part
        /// with none of these shapes gets size 0 by 0.
        /// </summary>
        private void UpdateSize(AdvancedWidget widget)
        {
            widget.GenerateDrawingPrimitives(DrawingMode.Day, -1);
            widget.GenerateDrawingPrimitives(DrawingMode.Night, -1);

            // Starting at 0 means the result measures from the part's own origin: a rectangle at X
            // 5 with width 10 reaches 15, and nothing to its left enlarges it.
            float maxWidth = 0, maxHeight = 0;
            foreach (var item in widget.StaticBackgroundPrimitives)
            {
                if (item is RectanglePrimitive)
                {
                    maxWidth = Math.Max(maxWidth, ((RectanglePrimitive)item).X + ((RectanglePrimitive)item).Width);
                    maxHeight = Math.Max(maxHeight, ((RectanglePrimitive)item).Y + ((RectanglePrimitive)item).Height);
                }
                else if (item is EllipsePrimitive)
                {
                    // An ellipse's extent is its X or Y plus twice the matching radius, so X 0
                    // with XRadius 8 reaches 16; with the rectangle above, the width would become
                    // 16.
                    maxWidth = Math.Max(maxWidth, ((EllipsePrimitive)item).X + ((EllipsePrimitive)item).XRadius * 2);
                    maxHeight = Math.Max(maxHeight, ((EllipsePrimitive)item).Y + ((EllipsePrimitive)item).YRadius * 2);
                }
                else if (item is ImagePrimitive)
                {
                    maxWidth = Math.Max(maxWidth, ((ImagePrimitive)item).X + ((ImagePrimitive)item).Width);
                    maxHeight = Math.Max(maxHeight, ((ImagePrimitive)item).Y + ((ImagePrimitive)item).Height);
                }
            }
            // The float maxima are truncated by the int cast, so an edge at 15.7 yields 15.
            widget.Width = (int)maxWidth;
            widget.Height = (int)maxHeight;
        }

        /// <summary>
        /// Bounds always reflects the stored X, Y, Width and Height, with no adjustment for
        /// children that extend past them, such as preview rows at negative Y.
        /// </summary>
        public override Rectangle Bounds => new Rectangle(X, Y, Width, Height);

        /// <summary>
        /// Drawing size for this object.
        /// </summary>
        public DrawingSize DrawingSize
        {
            // Only negative sizes fall back to 10 by 10; a width or height of 0 is returned as is.
            get
            {
                // If this hasn't been initialized with a usable width and height, Bounds check hangs.
                if (Width < 0 || Height < 0)
                    return new DrawingSize(10, 10);
                return new DrawingSize(Width, Height);
            }
        }

        /// <summary>
        /// Sets the gauge object's height and width
        /// </summary>
        /// <param name="width">New width</param>
        /// <param name="height">New height</param>
        public override void SetBounds(int width, int height)
        {
            // Stores both values directly without clamping or relayout; positions of the parts and
            // rows update on the next OnGenerateDrawingPrimitives day pass.
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Runs before serialization so the hidden derived values are written fresh. If
        /// SelectedList resolves, ListType is copied from the list definition. If DisabledColumn
        /// also resolves, its column offset is copied into DisabledColumnOffset. When a lookup
        /// fails, the earlier values, such as the -1 default offset, are serialized unchanged.
        /// </summary>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FindByKey(SelectedList) is ListDefinition def)
            {
                ListType = def.ListManagerType;
                if (def.ColumnDefinitions.FindByKey(DisabledColumn) is ListDefinitionColumn col)
                    DisabledColumnOffset = col.ColumnOffset;
            }
            
        }

        /// <summary>
        /// Filters and customises the designer's property grid: returning false hides a property,
        /// and otherwise drop-down choices are attached before deferring to the base, whose result
        /// decides the rest. A null info is rejected before any name comparison.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null)
                return false;

            #region removed properties
            // Children, Clip and ListType are hidden. Children is rebuilt by layout, and ListType
            // is derived in SerializationStarted, so editing them directly would be overwritten.
            if (info.PropertyName == ChildrenProperty.PropertyName)
                return false;
            if (info.PropertyName == ClipProperty.PropertyName)
                return false;
            if (info.PropertyName == ListTypeProperty.PropertyName)
                return false;
            #endregion
            #region Flow Layout

            // Both flow layout settings are hidden, so they keep the Alignment.None set by the
            // constructor unless changed in code.
            if (info.PropertyName == HorizontalFlowLayoutProperty.PropertyName || info.PropertyName == VerticalFlowLayoutProperty.PropertyName)
            {
                return false;
            }

            #endregion
            // Orientation offers exactly two choices, LeftRight and TopBottom.
            if (info.PropertyName == OrientationProperty.PropertyName)
            {
                var updateitem = new ConfigListItemCollection();
                updateitem.Add("Scroll Left to Right", ListOrientation.LeftRight);
                updateitem.Add("Scroll Top to Bottom", ListOrientation.TopBottom);
                info.UpdateDropDownValues(updateitem);

            }
            else if (info.PropertyName == SelectedListProperty.PropertyName)
            {
                // Every configured list is offered, shown by name with its GUID string as the
                // stored value, which is the key later passed to FindByKey.
                var list = new ConfigListItemCollection();

                foreach (var fmt in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists)
                {
                    list.Add(fmt.Name, fmt.GuidAsString);
                }

                info.UpdateDropDownValues(list);
                info.Hyperlink = true;

            }
            else if (info.PropertyName == DisabledColumnProperty.PropertyName)
            {
                var list = new ConfigListItemCollection();
                // Column choices appear only once SelectedList resolves; otherwise the drop-down
                // is given an empty collection.
                if (ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.FindByKey(SelectedList) is ListDefinition def)
                {
                    // The "<No Value>" entry stores an empty string, which lets the user clear the
                    // disabled column.
                    list.Add("<No Value>", string.Empty);
                    // Because && binds tighter than ||, Bool and Integer8 columns are always
                    // offered, while CharArray columns are offered only when wider than 4. A
                    // CharArray of width 4 is left out, and one of width 5 is listed.
                    foreach (var col in def.ColumnDefinitions.Where(x => x.ColumnType == ListColumnType.Bool || x.ColumnType == ListColumnType.Integer8 || x.ColumnType == ListColumnType.CharArray && x.ColumnWidth > 4))
                    {
                        list.Add(col.Name, col.GuidAsString);
                    }
                }
                info.UpdateDropDownValues(list);
                info.Hyperlink = true;
            }
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Export matches a list by ListType, not by the SelectedList key: the first configured
        /// list whose ListManagerType equals ListType is reported as a dependency at Detail level.
        /// Then only the two row templates prepare their own content.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);

            var list = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Where(value => value.ListManagerType == this.ListType).FirstOrDefault();

            if (list != null)
            {
                validationitems.Add(new ValidationError($"A Widget is dependent on the list {list.Name}", "Export", ErrorLevel.Detail, list));
            }

            SelectedContainerWidget.PrepareForExport(package, validationitems);
            NotSelectedContainerWidget.PrepareForExport(package, validationitems);
        }

        /// <summary>
        /// After the base import, SelectedList is reassigned to the first configured list whose
        /// ListManagerType matches ListType. The binding therefore follows the list type in the
        /// importing configuration, and it keeps the imported value when no list matches.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);


            var list = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Lists.Where(value => value.ListManagerType == this.ListType).FirstOrDefault();

            if (list != null)
            {
                SelectedList = list.GuidAsString;
            }

            // Both row templates import with the same package, item, reprocess list and name
            // shifts as this widget.
            SelectedContainerWidget.ImportItem(package, exportItem, reprocessItems, nameShifts);
            NotSelectedContainerWidget.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }

        /// <summary>
        /// Collects fonts from the base and then from all six held widgets: the two row templates,
        /// both scroll bar parts and both elastic end pieces.
        /// </summary>
        public override void AddFonts(FontsList fonts)
        {
            base.AddFonts(fonts);

            SelectedContainerWidget.AddFonts(fonts);
            NotSelectedContainerWidget.AddFonts(fonts);
            ScrollBarBackground.AddFonts(fonts);
            ElasticScrollingBottom.AddFonts(fonts);
            ElasticScrollingTop.AddFonts(fonts);
            ScrollBarThumb.AddFonts(fonts);
        }
    }
}
