/*
 * Describes the screen of a hardware definition: its size, dpi, bezel placement, layers, cameras,
 * touch firmware tunes and the gauge types a page may hold. Each value either comes from a field
 * set by a definition written in code or, when that field is unset, is derived on every read from
 * ParentDefinition.HardwareModel, mostly by switching on its LCD, bezel, video input or template
 * type. The gauge list and the touch tune list are instead filled once on first read and then
 * cached, so later changes to the model do not show in them. BuildToolboxItems is static and works
 * on the current configuration: it reads SupportedGauges from that configuration's hardware
 * definition and adds a default instance of each missing type to the root toolbox group. Any
 * getter that falls back to the model needs ParentDefinition, with a hardware model, to be set
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.GaugeInformation;
using System;
using System.Linq;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public class ScreenCapabilities
    {
        #region Toolbox names
        /// <summary>
        /// ToolBox name.
        /// </summary>
        public const string ToolBoxName = "All Screen Objects";
        #endregion
        /// <summary>
        /// Read through the parent's hardware model on each access, with no local override;
        /// TouchTunes appends this value to its list when the template's own tunes lack it.
        /// </summary>
        public CustomTouchFirmwareType CustomTouchFirmware { get { return ParentDefinition.HardwareModel.ScreenCapabilities.CustomTouchFirmware; } }
        /// <summary>
        /// The ParentDefinition.
        /// </summary>
        public HardwareDefinitionBase ParentDefinition { get; set; }
        /// <summary>
        /// Gets the supported layer numbers for custom gauges.
        /// </summary>
        public IEnumerable<int> SupportedLayers
        {
            // Builds a new list on every call, so callers may change the result without affecting
            // later calls. A definition written in code may set its own layers.
            set { supportedLayers = value; }
            get
            {
                // Any assigned sequence, even an empty one, is returned as it is; only null falls
                // back to the default layers.
                if (supportedLayers != null)
                {
                    return supportedLayers;
                }

                // Without an assigned sequence every hardware model gets the same five layers,
                // with no lookup on the model.
                List<int> layerNumbers = new List<int>();

                layerNumbers.Add(1);
                layerNumbers.Add(3);
                layerNumbers.Add(4);
                layerNumbers.Add(7);
                layerNumbers.Add(9);

                return layerNumbers;
            }
        }
        /// <summary>
        /// Gets the screen size.
        /// </summary>
        public Size ScreenSize
        {
            // An assigned size, even Size.Empty, wins; otherwise the size is looked up from the
            // model's LCD type on each read, e.g. PvlcdId0173Zblu gives 1280 x 800.
            get { return screenSize ?? GetScreenSize(); }
            set { screenSize = value; }
        }
        /// <summary>
        /// Screen Dpi.
        /// </summary>
        public float ScreenDpi
        {
            // There is no setter or field, so the dpi always comes from the model's LCD type, even
            // when ScreenSize has been assigned.
            get { return GetScreenDpi(); }
        }
        /// <summary>
        /// Gets the screen size with border.
        /// </summary>
        public Size ScreenSizeWithBorder
        {
            // add one pixel for the edge so it shows a 1 pixel outline
            get { return new Size(ScreenSize.Width + 1, ScreenSize.Height + 1); }
        }
        /// <summary>
        /// Gets the size of the bezel.
        /// </summary>
        public Size BezelSize
        {
            // An assigned bezel size wins; otherwise it follows the model's bezel type, e.g. a
            // CustomBezel around an 800 x 480 screen gives 820 x 500.
            get { return bezelSize ?? GetBezelSize(); }
            set { bezelSize = value; }
        }
        /// <summary>
        /// Gets the location of the screen on bezel.
        /// </summary>
        public Point ScreenLocationOnBezel
        {
            // An assigned location wins; otherwise it follows the model's bezel type, and
            // ScreenLocationOnBezelWithBorder moves it up and left by one pixel, e.g. (56, 8)
            // becomes (55, 7).
            get { return screenLocationOnBezel ?? GetLocationOnBezel(); }
            set { screenLocationOnBezel = value; }
        }
        /// <summary>
        /// Gets the location of the screen on bezel with Border.
        /// </summary>
        public Point ScreenLocationOnBezelWithBorder
        {
            // this gets a 1 pixel border around the edge of the page
            get { return new Point(ScreenLocationOnBezel.X - 1, ScreenLocationOnBezel.Y - 1); }
        }
        /// <summary>
        /// Gets a value indicating whether screen is color display.
        /// </summary>
        public bool ColorDisplay
        {
            // Defaults to true; unlike most of the other screen values it is never read from the
            // hardware model.
            get { return colorDisplay; }
            set { colorDisplay = value; }
        }
        /// <summary>
        /// Gets a value indicating whether screen is support touch.
        /// </summary>
        public bool SupportsTouch
        {
            // Fixed at true, so the default gauge list always ends with TouchWidget.
            get { return true; }
        }
        /// <summary>
        /// Shared by the setter and the lazy default, and also used as the lock object while the
        /// defaults are filled in.
        /// </summary>
        private List<Type> gauges = new List<Type>();
        /// <summary>
        /// Gets list of supported gauges.
        /// </summary>
        public List<Type> SupportedGauges
        {
            // A definition written in code sets its own list, which is then returned as it is.
            set { gauges = value; gaugesSet = true; }
            get
            {
                // Once a list has been assigned, even an empty one, the defaults are never built
                // and no lock is taken.
                if (gaugesSet)
                {
                    return gauges;
                }

                // The lock stops two threads reading at the same time from both seeing an empty
                // list and adding every type twice.
                lock (gauges)
                {
                    // Filled only while empty, so the defaults are built once per instance and the
                    // same list object is handed out afterwards, which means a change one caller
                    // makes to it is seen by every later reader. With all model flags set the list
                    // holds 23 types, in the order BuildToolboxItems later adds them to the
                    // toolbox.
                    if (gauges.Count() == 0)
                    {
                        gauges.Add(typeof(TextGauge));
                        gauges.Add(typeof(TextWidget));
                        gauges.Add(typeof(ImageWidget));
                        gauges.Add(typeof(SmartImageWidget));
                        gauges.Add(typeof(RotaryGauge));
                        gauges.Add(typeof(SmartRotaryGauge));
                        gauges.Add(typeof(VideoWidget));
                        gauges.Add(typeof(BarGauge));
                        gauges.Add(typeof(CurvedBarGauge));
                        gauges.Add(typeof(ContainerWidget));
                        gauges.Add(typeof(KeyboardWidget));
                        gauges.Add(typeof(RectangleWidget));
                        gauges.Add(typeof(EllipseWidget));
                        gauges.Add(typeof(SmartTextGauge));
                        gauges.Add(typeof(SmartTextWidget));
                        gauges.Add(typeof(AdvancedWidget));
                        gauges.Add(typeof(GraphWidget));
                        gauges.Add(typeof(WormholeWidget));
                        gauges.Add(typeof(ListWidget));
                        gauges.Add(typeof(QrCodeWidget));

                        // The optional types depend on the model's system flags as read at the
                        // moment of the first fill; flags changed later neither add nor remove
                        // them.
                        if (ParentDefinition.HardwareModel.SystemCapabilities.SupportsDigitalVideoFeatures)
                        {
                            gauges.Add(typeof(DigitalVideoWidget));
                        }

                        if (ParentDefinition.HardwareModel.SystemCapabilities.SupportsMapsFeatures)
                        {
                            gauges.Add(typeof(MapDrawingWidget));
                        }

                        if (SupportsTouch)
                        {
                            gauges.Add(typeof(TouchWidget));
                        }
                    }
                }

                // Returns the cached list itself, not a copy.
                return gauges;
            }
        }
        /// <summary>
        /// Gets the HardwareModel number of cameras supported.
        /// </summary>
        public int NumberOfCameras
        {
            set { numberOfCameras = value; }
            get
            {
                // An assigned count bypasses the video input lookup.
                if (numberOfCameras.HasValue)
                {
                    return numberOfCameras.Value;
                }

                // The count follows the model's video input chip: e.g. Adv7183 gives 2 cameras,
                // AnalogRgb gives 3, and any type not listed gives 0.
                switch (ParentDefinition.HardwareModel.OTP.OtpVideoIn)
                {
                    case VideoInType.Ntsc:
                        return 0;

                    case VideoInType.AnalogRgb:
                        return 3;

                    case VideoInType.Sm6218:
                    case VideoInType.Ch7025:
                    case VideoInType.Tw9900:
                        return 1;

                    case VideoInType.Adv7183:
                        return 2;

                    default:
                        return 0;
                }
            }
        }
        /// <summary>
        /// Gets the number of camera decoders.
        /// </summary>
        public int NumberOfCameraDecoders
        {
            get
            {
                // Uses the same video input switch as NumberOfCameras but counts decoders, so
                // AnalogRgb gives 3 cameras on 1 decoder; there is no override field here.
                switch (ParentDefinition.HardwareModel.OTP.OtpVideoIn)
                {
                    case VideoInType.Ntsc:
                        return 0;

                    case VideoInType.AnalogRgb:
                        return 1;

                    case VideoInType.Sm6218:
                    case VideoInType.Ch7025:
                    case VideoInType.Tw9900:
                        return 1;

                    case VideoInType.Adv7183:
                        // this template only supports a single camera decoder
                        if (ParentDefinition.HardwareModel.HardwareTemplate == HardwareTemplateType.HwtD120sTank)
                            return 1;
                        // Every other template with this chip gets 2 decoders, matching the 2
                        // cameras NumberOfCameras reports for it.
                        return 2;

                    default:
                        return 0;
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether this ParentDefinition is for a round display.
        /// </summary>
        public bool IsRoundDisplay
        {
            // Only the Nc2090RaceRobot template counts as round.
            get { return ParentDefinition.HardwareModel.HardwareTemplate == HardwareTemplateType.Nc2090RaceRobot; }
        }

        public int FlatTireHeight
        {
            // Tests the same template as IsRoundDisplay, giving 124 for it and 0 for every other.
            get { return ParentDefinition.HardwareModel.HardwareTemplate == HardwareTemplateType.Nc2090RaceRobot ? 124 : 0; }
        }

        /// <summary>
        /// Gets the round display radius.
        /// </summary>
        public int ScreenRadius
        {
            // Half the width with integer division, whether or not the display is round: 640 gives
            // 320, and an odd width such as 801 gives 400.
            get { return ScreenSize.Width / 2; }
        }

        /// <summary>
        /// Cache for TouchTunes, also used as its lock; it has no setter and is never rebuilt once
        /// filled.
        /// </summary>
        private List<CustomTouchFirmwareType> tunes = new List<CustomTouchFirmwareType>();
        public IEnumerable<CustomTouchFirmwareType> TouchTunes
        {
            get
            {
                lock (tunes)
                {
                    // Built once per instance on first read, so a change of template or firmware
                    // afterwards is not reflected.
                    if (tunes.Count() == 0)
                    {
                        tunes.Add(CustomTouchFirmwareType.Ctoftdefault); // this ought to be there by default
                        // have to add all the tunes by type.
                        switch (ParentDefinition.HardwareModel.HardwareTemplate)
                        {
                            // Templates not named in this switch keep only the default tune plus
                            // the current firmware.
                            case HardwareTemplateType.Nc4050Classic:
                            case HardwareTemplateType.Nc4030Standard:
                            case HardwareTemplateType.Nc4050CompetitionCar:
                            case HardwareTemplateType.Nc4050CompetitionClassic:
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040Classic); //classic
                                break;

                            case HardwareTemplateType.HwtRatMarine:
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040DashMarine); // nautic
                                break;

                            case HardwareTemplateType.Nc4030Ci:
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040DashMagnet); //magnet
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040DashStandard); // Standard
                                break;

                            case HardwareTemplateType.Nc4031Display:
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040DashSpecial);
                                tunes.Add(CustomTouchFirmwareType.Ctoft2007Special);
                                tunes.Add(CustomTouchFirmwareType.Ctoft2007WiderTire);
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040DashMini);
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040DashProFlashLight);
                                break;

                            case HardwareTemplateType.Hwt6230FrFlagship:
                            case HardwareTemplateType.Md2070MiniDash:
                                // These templates clear the default tune first, so their list
                                // starts with their own tune alone.
                                tunes.Clear();
                                tunes.Add(CustomTouchFirmwareType.D212PlusClassic); // Classic
                                break;

                            case HardwareTemplateType.HwtD120sTank:
                                tunes.Clear();
                                tunes.Add(CustomTouchFirmwareType.RT200s);
                                break;

                            case HardwareTemplateType.Hwt6830FrClassic:
                                tunes.Add(CustomTouchFirmwareType.Ctoft2007Classic);
                                tunes.Add(CustomTouchFirmwareType.Ctoft4040Classic);
                                tunes.Add(CustomTouchFirmwareType.Ctoft2007Standard);
                                break;

                            case HardwareTemplateType.Nc7070Premier:
                                tunes.Add(CustomTouchFirmwareType.Ctoft6060Dash7070);
                                break;
                            case HardwareTemplateType.Nc7070MiniDash:
                                // This template picks its tune by LCD type; any other LCD adds
                                // nothing here.
                                if (ParentDefinition.HardwareModel.ScreenCapabilities.Lcd == LCDType.PvlcdId0122Zsbl)
                                {
                                    tunes.Add(CustomTouchFirmwareType.ZzAutomotive);
                                }
                                else if (ParentDefinition.HardwareModel.ScreenCapabilities.Lcd == LCDType.PvlcdId0173Zblu)
                                {
                                    tunes.Add(CustomTouchFirmwareType.BlueMicro);
                                }
                                else if (ParentDefinition.HardwareModel.ScreenCapabilities.Lcd == LCDType.PvlcdId0178Zblu)
                                {
                                    tunes.Add(CustomTouchFirmwareType.BlueCapacitive);
                                }
                                break;
                        }

                        // The model's current firmware ends up in the list, added last if missing,
                        // and Contains keeps it from appearing twice: e.g. Nc4030Ci with firmware
                        // RT200s gives Ctoftdefault, Ctoft4040DashMagnet, Ctoft4040DashStandard,
                        // RT200s.
                        if (!tunes.Contains(CustomTouchFirmware))
                        {
                            tunes.Add(CustomTouchFirmware);
                        }
                    }
                }

                // Returns the cached list typed as IEnumerable, so callers cannot add to it
                // without a cast.
                return tunes;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenCapabilities"/> class.
        /// </summary>
        public ScreenCapabilities(HardwareDefinitionBase def)
            : base()
        {
            // Stored as is; a null parent, as from the parameterless constructor, must be replaced
            // before any getter that falls back to the hardware model is read.
            this.ParentDefinition = def;
        }

        /// <summary>
        /// Screen capabilities a definition written in code fills in itself; the definition it is
        /// assigned to becomes its ParentDefinition.
        /// </summary>
        public ScreenCapabilities()
            : this(null)
        {
        }

        /// <summary>
        /// A model without a screen: nothing to draw on and no gauges.
        /// </summary>
        public static ScreenCapabilities None => new ScreenCapabilities()
        {
            SupportedLayers = new List<int>(),
            ColorDisplay = false,
            ScreenSize = Size.Empty,
            BezelSize = Size.Empty,
            ScreenLocationOnBezel = Point.Empty,
            NumberOfCameras = 0,
            SupportedGauges = new List<Type>(),
        };

        // Values set by a definition written in code; unset ones come from the hardware model.
        private IEnumerable<int> supportedLayers;
        /// <summary>
        /// Nullable so an unset value can be told apart from a set one; null means derive it from
        /// the model.
        /// </summary>
        private Size? screenSize;
        private Size? bezelSize;
        private Point? screenLocationOnBezel;
        /// <summary>
        /// Not nullable, so the default true stands whenever nothing assigns it.
        /// </summary>
        private bool colorDisplay = true;
        private int? numberOfCameras;
        /// <summary>
        /// Set by the SupportedGauges setter so that an assigned list, even an empty one, is kept
        /// rather than filled with defaults.
        /// </summary>
        private bool gaugesSet;
        /// <summary>
        /// Gets the screen size.
        /// </summary>
        /// <returns></returns>
        private Size GetScreenSize()
        {
            Size size;

            // Unknown or unlisted LCD types fall back to 320 x 240.
            switch (ParentDefinition.HardwareModel.ScreenCapabilities.Lcd)
            {
                case LCDType.PvlcdId0147Zstd:
                    size = new Size(1280, 480);
                    break;

                case LCDType.PvlcdId0158Zstd:
                    size = new Size(1280, 768);
                    break;

                case LCDType.PvlcdId0122Zsbl:
                case LCDType.PvlcdId0142Mnhd:
                case LCDType.PvlcdId0130Hrtg:
                    size = new Size(800, 480);
                    break;

                case LCDType.PvlcdId0172Zmnh:
                    size = new Size(640, 516);
                    break;

                case LCDType.PvlcdId0173Zblu:
                    size = new Size(1280, 800);
                    break;

                case LCDType.PvlcdId0177Zhit:
                case LCDType.PvlcdId0178Zblu:
                    size = new Size(1920, 720);
                    break;

                case LCDType.PvlcdId0181Whit097800X600:
                    size = new Size(1024, 600);
                    break;

                default:
                    size = new Size(320, 240);
                    break;
            }

            return size;
        }
        /// <summary>
        /// Gets the screen dpi.
        /// </summary>
        /// <returns></returns>
        private float GetScreenDpi()
        {
            float dpi;

            // Per-LCD dpi constants; unlisted types fall back to the same value as the 800 x 480
            // panels PvlcdId0122Zsbl and PvlcdId0142Mnhd.
            switch (ParentDefinition.HardwareModel.ScreenCapabilities.Lcd)
            {
                case LCDType.PvlcdId0147Zstd: // 1280 x 480
                case LCDType.PvlcdId0181Whit097800X600: // 1024 x 600
                    dpi = 111.14f;
                    break;

                case LCDType.PvlcdId0158Zstd: // 1280 x 768
                    dpi = 140.82f;
                    break;

                case LCDType.PvlcdId0122Zsbl: // 800 x 480
                case LCDType.PvlcdId0142Mnhd: // 800 x 480
                    dpi = 133.28f;
                    break;

                case LCDType.PvlcdId0130Hrtg: // 800 x 480
                    dpi = 186.6f;
                    break;

                case LCDType.PvlcdId0172Zmnh: // 640 x 516
                    dpi = 234.89f;
                    break;

                case LCDType.PvlcdId0177Zhit: // 1920 x 720
                    dpi = 200.05f;
                    break;

                case LCDType.PvlcdId0173Zblu: // 1280 x 800
                    dpi = 124.75f;
                    break;

                case LCDType.PvlcdId0178Zblu: // 1920 x 720
                    dpi = 136.7f;
                    break;

                default:
                    dpi = 133.28f;
                    break;
            }

            return dpi;
        }
        /// <summary>
        /// Gets the size of the bezel.
        /// </summary>
        /// <returns></returns>
        private Size GetBezelSize()
        {
            Size size;

            switch (ParentDefinition.HardwareModel.ScreenCapabilities.Bezel)
            {
                case BezelType.Cm24291:
                    size = new Size(914, 546);
                    break;

                case BezelType.Cm27901:
                    size = new Size(850, 570);
                    break;

                case BezelType.CustomBezel:
                    // Uses GetScreenSize directly rather than ScreenSize, so an assigned screen
                    // size is ignored here and the bezel follows the LCD type: PvlcdId0147Zstd
                    // gives 1280 x 480 plus 20 each way, that is 1300 x 500.
                    Size screenSize = GetScreenSize();
                    size = new Size(screenSize.Width + 20, screenSize.Height + 20);
                    break;

                case BezelType.None:
                default:
                    // With no bezel, or an unlisted one, a fixed 400 x 400 is used, whatever the
                    // screen size.
                    size = new Size(400, 400);
                    break;
            }

            return size;
        }
        /// <summary>
        /// Gets the location on bezel.
        /// </summary>
        /// <returns></returns>
        private Point GetLocationOnBezel()
        {
            Point location;

            switch (ParentDefinition.HardwareModel.ScreenCapabilities.Bezel)
            {
                case BezelType.Cm24291:
                    location = new Point(56, 8);
                    break;

                case BezelType.Cm27901:
                    location = new Point(25, 15);
                    break;

                case BezelType.CustomBezel:
                    // Ten pixels on each side matches the 20 added to each dimension of a custom
                    // bezel, so the screen sits centred in it.
                    location = new Point(10, 10);
                    break;

                case BezelType.None:
                default:
                    location = new Point(10, 10);
                    break;
            }

            return location;
        }
        /// <summary>
        /// Builds the toolbox items.
        /// </summary>
        public static void BuildToolboxItems()
        {
            ContainerWidget toolboxGroup = null;

            // Find existing top-level "All Screen Objects" toolbox group
            foreach (ContainerWidget group in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.ToolboxGroups)
            {
                // There is no break, so when several groups share the name the last one found is
                // used.
                if (group.Name == ToolBoxName)
                {
                    toolboxGroup = group;
                }
            }

            // A new group is created at 800 x 480 regardless of the screen size of any model.
            if (toolboxGroup == null)
            {
                // Create new top-level "All Screen Objects" toolbox group
                toolboxGroup = new ContainerWidget
                {
                    IsRootToolboxGroup = true,
                    Name = ToolBoxName,
                    Height = 480,
                    Width = 800
                };

                // Add it to the main toolboxgroup configuration
                ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.ToolboxGroups.Add(toolboxGroup);
            }
            else if (!toolboxGroup.IsRootToolboxGroup)
            {
                // An existing group with the name is promoted to root so it is treated like a
                // newly created one.
                toolboxGroup.IsRootToolboxGroup = true;
            }

            // Add gauge selection to a list
            // gauges not included wont be added
            var possibleGaugesToAdd = new List<Type>();
            // Reads the gauges of the current configuration's hardware definition, not of any
            // particular instance, which may trigger the lazy default list there; copying them
            // lets the list be trimmed without changing the source.
            possibleGaugesToAdd.AddRange(ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.SupportedGauges);

            // remove items in the possibleGaugesToAdd if it exists in toolboxitems
            foreach (PositionedObject toolboxitem in toolboxGroup.Children)
            {
                // Iterates a snapshot so that removing from the list inside the loop is allowed;
                // the break stops after the single match, since each type is listed once.
                foreach (var t in possibleGaugesToAdd.ToArray())
                {
                    // Exact type match only: a child of a derived type does not count for its base
                    // type, and repeated calls add only the types still missing.
                    if (toolboxitem.GetType() == t)
                    {
                        possibleGaugesToAdd.Remove(t);
                        break;
                    }
                }
            }

            // create a new toolbox item
            foreach (var t in possibleGaugesToAdd)
            {
                // Every supported type needs a public parameterless constructor and must derive
                // from PositionedObject.
                PositionedObject toolboxItem = Activator.CreateInstance(t) as PositionedObject;
                // Each new item gets its default gauge built before it joins the group.
                toolboxItem.BuildDefaultGauge();
                toolboxGroup.Children.Add(toolboxItem);
            }
        }
    }
}
