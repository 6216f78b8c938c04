/*
 * Builds the screen application's hardware model. The constructor registers the actions, events,
 * variables, reserved strings, script functions and script object types that the configuration
 * tooling offers for the screen, and many of them are limited to, or excluded from, particular
 * hardware lists. The overrides then hook into the base HardwareApplication lifecycle. Initialize
 * swaps an empty data entity for screen data before base setup, GatherFonts adds an ASCII
 * character set for the default font group, and Validate checks the language selection and boot
 * logos. GetActionList maps an action data type string to the list of items a user can pick for
 * it. Most of these lookups read global state through ConfigurationService.CurrentConfiguration
 * rather than taking it as parameters.
 */
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.HardwareDefinitions;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;


using IxtaTix.Core.HardwareDefinitionProto;

namespace IxtaTix.ObjectModel.Applications
{
    /// <summary>
    /// Screen variant of HardwareApplication. The base constructor receives ApplicationTypes.Screen
    /// and a display name, and the Actions, Events, Variables, ReservedStrings,
    /// ProgrammingFunctions and ProgrammingObjects collections filled below come from the base
    /// class.
    /// </summary>
    public class ScreenApplication : HardwareApplication
    {
        #region Constructor
        /// <summary>
        /// Action data type keys. GetActionList picks its branch by comparing these string values
        /// with ==, and several of them are also keys in ProgrammingObjects, so changing a value
        /// changes every match, not just the name.
        /// </summary>
        public const string VideoInputType = "VideoInputIDs";
        public const string ScreenObjectType = "ScreenObjectIDs";
        public const string ScreenGroupType = "ScreenGroupIDs";
        public const string SmartObjectType = "SmartObjectIDs";
        public const string SmartGaugeType = "SmartGaugeIDs";
        public const string TableObjectType = "TableObjectIDs";
        public const string StringType = "StringIDs";
        /// <summary>
        /// These keys do not follow the "...IDs" pattern of the others, but GetActionList still
        /// matches them exactly as written.
        /// </summary>
        public const string BooleanType = "ScreenBool";
        public const string FrameRateType = "FrameRate";
        public const string ColorType = "ColorTypes";
        public const string AnimationType = "AnimationTypes";
        /// <summary>
        /// Each Screen...Data key is used both as an action data type and as a ProgrammingObjects
        /// key, and the Animate and SetImage actions pair it with a payload class through
        /// ActionDataType.
        /// </summary>
        public const string ScreenAlphaDataType = "ScreenAlphaData";
        public const string ScreenColorDataType = "ScreenColorData";
        public const string ScreenPositionDataType = "ScreenPositionData";
        public const string ScreenRotationDataType = "ScreenRotationData";
        public const string ScreenScaleDataType = "ScreenScaleData";
        public const string ScreenSetImageDataType = "ScreenSetImageData";
        public const string SelectableObjectDataType = "SelectableObjectIDs";
        /// <summary>
        /// The UI panel type is resolved by its assembly-qualified name on every access, and a new
        /// list is built each time. Type.GetType returns null when that assembly cannot be loaded,
        /// so the list would then hold a null entry.
        /// </summary>
        public override List<Type> UserInterfaceTypes => new List<Type> { Type.GetType("IxtaTix.WindowsClient.Applications.ApplicationPanels.ScreenAppPanel, IxtaTix.WindowsClient") };
        /// <summary>
        /// Registers everything this application exposes. Dictionary keys such as "language" are
        /// lookup keys only; the first constructor argument of each HardwareVariable or
        /// HardwareEvent is the name the configuration uses.
        /// </summary>
        public ScreenApplication() : base(ApplicationTypes.Screen, "Screen Application")
        {
            // Actions bound to ScreenObjectType get their choices from the ScreenObjectList branch
            // of GetActionList.
            Actions.Add(new HardwareAction("Show", ScreenObjectType) { ActionDataHelpText = "Deprecated: Use Show View.  Shows a screen object. Requires process." });
            Actions.Add(new HardwareAction("Hide", ScreenObjectType) { ActionDataHelpText = "Deprecated: Use Show View.  Hides a screen object. Requires process." });
            Actions.Add(new HardwareAction("Move", ScreenObjectType) { ActionDataHelpText = "Move an object to location using MovePosX/MovePosY variables. Requires process." });
            // SmartObjectType and SmartGaugeType actions share one GetActionList branch. The gauge
            // type lists only smart gauges, while the object type also lists smart text and image
            // widgets.
            Actions.Add(new HardwareAction("NextValue", SmartObjectType) { ActionDataHelpText = "Set Smart item to next value. Requires process." });
            Actions.Add(new HardwareAction("PreviousValue", SmartObjectType) { ActionDataHelpText = "Set Smart item to previous value. Requires process." });
            Actions.Add(new HardwareAction("NextActiveValue", SmartGaugeType) { ActionDataHelpText = "Set Smart Gauge to next ACTIVE variable value. Requires process." });
            Actions.Add(new HardwareAction("PreviousActiveValue", SmartGaugeType) { ActionDataHelpText = "Set Smart Gauge to previous ACTIVE value. Requires process." });

            // The Animate actions carry a typed payload through ActionDataType and use
            // ExcludedHardware to hide them on every LCP hardware. SetImage, registered after
            // them, has no hardware restriction.
            Actions.Add(new HardwareAction("AnimatePosition",ScreenPositionDataType) { ActionDataHelpText = "Move an object to the cordinates specified.", ActionDataType = typeof(ScreenPositionData), ExcludedHardware= AllLCPHardwareList });
            Actions.Add(new HardwareAction("AnimateRotation",ScreenRotationDataType) { ActionDataHelpText = "Change an objects rotation.", ActionDataType = typeof(ScreenRotationData), ExcludedHardware = AllLCPHardwareList });
            Actions.Add(new HardwareAction("AnimateScale", ScreenScaleDataType) { ActionDataHelpText = "Move an object to the cordinates specified.", ActionDataType = typeof(ScreenScaleData), ExcludedHardware = AllLCPHardwareList });
            Actions.Add(new HardwareAction("AnimateAlpha", ScreenPositionDataType) { ActionDataHelpText = "Change an objects rotation.", ActionDataType = typeof(ScreenAlphaData), ExcludedHardware = AllLCPHardwareList });
            Actions.Add(new HardwareAction("AnimateColor", ScreenPositionDataType) { ActionDataHelpText = "Change an objects rotation.", ActionDataType = typeof(ScreenColorData), ExcludedHardware = AllLCPHardwareList });
            Actions.Add(new HardwareAction("SetImage", ScreenSetImageDataType) { ActionDataHelpText = "Sets an image onto an Image Widget.", ActionDataType = typeof(ScreenSetImageData) });

            // These use IncludedHardware instead, so they appear only on M2 hardware; EMPTY_TYPE
            // gives them no data list to choose from.
            Actions.Add(new HardwareAction("StartHoldQueue", EMPTY_TYPE) { ActionDataHelpText = "Begins holding actions so they can all execute in same frame.", IncludedHardware = M2HardwareList });
            Actions.Add(new HardwareAction("FlushHoldQueue", EMPTY_TYPE) { ActionDataHelpText = "Begins holding actions so they can all execute in same frame.", IncludedHardware = M2HardwareList });
            // Selection and scroll actions take their targets from the SelectableObjectDataType
            // branch of GetActionList, which offers only ListWidget items.
            Actions.Add(new HardwareAction("ClearSelection",SelectableObjectDataType) { ActionDataHelpText = "Clear the selection styling from the list widget.", IncludedHardware = M2HardwareList });
            Actions.Add(new HardwareAction("UpdateScrollPosition", SelectableObjectDataType) { ActionDataHelpText = "Move Scroll Position to Position Specified in Current Offset.", IncludedHardware = M2HardwareList });
            Actions.Add(new HardwareAction("EnableSelection",SelectableObjectDataType) { ActionDataHelpText = "Re-Enable the selection styling from the list widget.", IncludedHardware = M2HardwareList });

            // Each event is stored under the same string that it is named with.
            Events.Add("Screen.ScreenReady", new HardwareEvent("Screen.ScreenReady"));
            Events.Add("Screen.ProcessComplete", new HardwareEvent("Screen.ProcessComplete"));
            Events.Add("Screen.MoveComplete", new HardwareEvent("Screen.MoveComplete"));
            Events.Add("Screen.FrameComplete", new HardwareEvent("Screen.FrameComplete"));
            Events.Add("Screen.LogoComplete", new HardwareEvent("Screen.LogoComplete"));

            // Validate looks this variable up by its name "LanguageSelection", not by the key
            // "language", and compares its initial value with the number of configured languages.
            Variables.Add("language", new HardwareVariable("LanguageSelection", 0, true));
            // The initial value 1 matches the "Day" entry; no label is defined for 0.
            Variables.Add("daynight", new HardwareVariable("Day/Night", 1, true));
            Variables["daynight"].EnumerationValues.Add(1, "Day");
            Variables["daynight"].EnumerationValues.Add(2, "Night");
            Variables.Add("unitgroup", new HardwareVariable("UnitGroup", 0, true));
            Variables.Add("videomode", new HardwareVariable("Screen.VideoMode"));   // 0 ntsc, 1 pal
            Variables["videomode"].EnumerationValues.Add(0, "NTSC");
            Variables["videomode"].EnumerationValues.Add(1, "PAL");
            // The Move action's help text refers to these two variables for the target position.
            Variables.Add("move-xpos", new HardwareVariable("Screen.MovePosX"));
            Variables.Add("move-ypos", new HardwareVariable("Screen.MovePosY"));
            // Single-touch variables have no hardware filter, unlike the second-touch and
            // touch-count variables further down, which exist only on M2 hardware.
            Variables.Add("touch.screenobject.id", new HardwareVariable("Touch.ScreenObject.ID"));
            Variables.Add("touch.screenobject.x", new HardwareVariable("Touch.ScreenObject.X"));
            Variables.Add("touch.screenobject.y", new HardwareVariable("Touch.ScreenObject.Y"));
            Variables.Add("touch.screenobject.width", new HardwareVariable("Touch.ScreenObject.Width"));
            Variables.Add("touch.screenobject.height", new HardwareVariable("Touch.ScreenObject.Height"));
            Variables.Add("touch.start.x", new HardwareVariable("Touch.Start.X"));
            Variables.Add("touch.start.y", new HardwareVariable("Touch.Start.Y"));
            Variables.Add("touch.current.x", new HardwareVariable("Touch.Current.X"));
            Variables.Add("touch.current.y", new HardwareVariable("Touch.Current.Y"));
            // Scroll defaults are 20 and 1. The per-frame value is left out on LCP hardware, while
            // the delay applies everywhere.
            Variables.Add("autoScrollDelayFrames", new HardwareVariable("Scrolling.AutoScrollDelayFrames", 20, true));
            Variables.Add("autoScrollPerFrame", new HardwareVariable("Scrolling.AutoScrollPerFrame", 1, true) { ExcludedHardware = AllLCPHardwareList });
            Variables.Add("framesPerSecond", new HardwareVariable("FramesPerSecond") { IncludedHardware = M2HardwareList });
            // These M2-only variables pass "raw" as a fourth constructor argument, as does
            // animationFactor and ignitionstatus below.
            Variables.Add("showTouchLocation", new HardwareVariable("Touch.ShowTouchLocation", 1, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("showTouchColor", new HardwareVariable("Touch.ShowTouchColor", 0xff000077, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("showTouchRadius", new HardwareVariable("Touch.ShowTouchRadius", 25, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("animationFactor", new HardwareVariable("Screen.AnimationFactor", 2, false, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("ignitionstatus", new HardwareVariable("System.IgnitionStatus", 0, true, "raw") { IncludedHardware = M2HardwareList });
            Variables.Add("keys.keystate", new HardwareVariable("KeyManager.KeyState") { IncludedHardware = M2HardwareList });
            Variables.Add("touch.current.count", new HardwareVariable("Touch.Current.Count") { IncludedHardware = M2HardwareList });
            Variables.Add("touch.start.x2", new HardwareVariable("Touch.Start.X2") { IncludedHardware = M2HardwareList });
            Variables.Add("touch.start.y2", new HardwareVariable("Touch.Start.Y2") { IncludedHardware = M2HardwareList });
            Variables.Add("touch.current.x2", new HardwareVariable("Touch.Current.X2") { IncludedHardware = M2HardwareList });
            Variables.Add("touch.current.y2", new HardwareVariable("Touch.Current.Y2") { IncludedHardware = M2HardwareList });
            Variables.Add("touch.current.TouchID", new HardwareVariable("Touch.Current.TouchID") { IncludedHardware = M2HardwareList });
            Variables.Add("screenHeight", new HardwareVariable("Screen.Height") { IncludedHardware = M2HardwareList });
            Variables.Add("screenWidth", new HardwareVariable("Screen.Width") { IncludedHardware = M2HardwareList });
            // The initial value 1 selects "Optimized", and values 2 to 4 are labelled as
            // frame-rate caps of 30, 20 and 15 fps.
            Variables.Add("screenOptimized", new HardwareVariable("Screen.Optimized",1,true) { IncludedHardware = M2HardwareList });
            Variables["screenOptimized"].EnumerationValues.Add(1, "Optimized");
            Variables["screenOptimized"].EnumerationValues.Add(2, "Limited to 30fps");
            Variables["screenOptimized"].EnumerationValues.Add(3, "Limited to 20fps");
            Variables["screenOptimized"].EnumerationValues.Add(4, "Limited to 15fps");
            Variables.Add("touch.type", new HardwareVariable("Touch.Type") { IncludedHardware = M2HardwareList });
            // The touch.type labels are generated from the TouchType enum at run time: each
            // member's numeric value becomes the key and its member name the label. A member added
            // to the enum therefore shows up here without any change to this code.
            foreach (IxtaTix.Core.HardwareDefinitionProto.TouchType tType in Enum.GetValues(typeof(IxtaTix.Core.HardwareDefinitionProto.TouchType)))
            {
                Variables["touch.type"].EnumerationValues.Add((int)tType, tType.ToString());
            }
                Variables.Add("imageCacheSize", new HardwareVariable("Screen.ImageCacheSize",80, true));
            // These last three variables have no hardware filter, with initial values of 60000 and
            // 30 given directly.
            Variables.Add("watchdogTimeout", new HardwareVariable("Screen.WatchdogTimeout", 60000));
            Variables.Add("frameRate", new HardwareVariable("Screen.Framerate",30));
            // The only reserved string this application adds, and it appears only on M2 hardware.
            ReservedStrings.Add("touch.Version", new HardwareReservedString("Touch.Version") { IncludedHardware = M2HardwareList });
            // Script function entries are documentation only: a signature and description marked
            // up with <b>/<i> tags, plus the return type and name. Most screenApi functions are
            // hidden on M2 hardware, while screenApiShow, screenApiHide and CaptureScreenshot
            // carry no filter.
            ProgrammingFunctions.Add("processScreenApi", new ScriptInfo() { ScriptItemSignature = "<b>processScreenApi</b>()", ScriptItemDescription = "<i>Force screen to process recent commands</i>", ScriptItemReturnValue = "void", ScriptItemName = "processScreenApi", ExcludedHardware=M2HardwareList });
            ProgrammingFunctions.Add("setTextWidgetText", new ScriptInfo() { ScriptItemSignature = "<b>setTextWidgetText</b>( uint screenObjectId, string textValue )", ScriptItemDescription = "<i>Set Text into the specified TextWidget</i>", ScriptItemReturnValue = "void", ScriptItemName = "setTextWidgetText", ExcludedHardware = M2HardwareList });
            ProgrammingFunctions.Add("screenApiMove", new ScriptInfo() { ScriptItemSignature = "<b>screenApiMove</b>( uint screenObjectId, uint xPos, uint yPos )", ScriptItemDescription = "<i>Move an object to the new x and y position</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiMove", ExcludedHardware = M2HardwareList });
            ProgrammingFunctions.Add("screenApiRotate", new ScriptInfo() { ScriptItemSignature = "<b>screenApiRotate</b>( uint screenObjectId, float rotationAngleDegrees, float rotationPointX, float rotationPointY )", ScriptItemDescription = "<i>Rotate a screen object around a point</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiRotate", ExcludedHardware = M2HardwareList });
            ProgrammingFunctions.Add("screenApiShow", new ScriptInfo() { ScriptItemSignature = "<b>screenApiShow</b>( uint screenObjectId )", ScriptItemDescription = "<i>Change a screen object to visible</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiShow" });
            ProgrammingFunctions.Add("screenApiHide", new ScriptInfo() { ScriptItemSignature = "<b>screenApiHide</b>( uint screenObjectId )", ScriptItemDescription = "<i>Change a screen object to NOT visible</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiHide" });
            ProgrammingFunctions.Add("screenApiScale", new ScriptInfo() { ScriptItemSignature = "<b>screenApiScale</b>( uint screenObjectId, float xScale, float yScale )", ScriptItemDescription = "<i>Scale a screen object by the specified X and Y factors</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiScale", ExcludedHardware = M2HardwareList });
            ProgrammingFunctions.Add("screenApiTransparent", new ScriptInfo() { ScriptItemSignature = "<b>screenApiTransparent</b>( uint screenObjectId, int transparentInPercent )", ScriptItemDescription = "<i>Change a screen object to the specified transparency</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiTransparent", ExcludedHardware = M2HardwareList });
            ProgrammingFunctions.Add("screenApiBoundingRect", new ScriptInfo() { ScriptItemSignature = "<b>screenApiBoundingRect</b>( int state )", ScriptItemDescription = "<i>Causes boxes to draw around modified screen regions. 0=Off, 1=On</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiBoundingRect", ExcludedHardware = M2HardwareList });
            // The color parameter can be written either as one packed RGBA value or as four
            // components, and colorType takes one of the values listed by the ColorTypes branch of
            // GetActionList.
            ProgrammingFunctions.Add("screenApiColor", new ScriptInfo() { ScriptItemSignature = "<b>screenApiColor</b>( uint screenObjectId, [uint rgbaColor OR  int r, int g, int b, int a], int colorType)", ScriptItemDescription = "<i>Sets a color at runtime.   For images and single color objects use FillStart.</i>", ScriptItemReturnValue = "void", ScriptItemName = "screenApiColor", ExcludedHardware = M2HardwareList });
            ProgrammingFunctions.Add("CaptureScreenshot", new ScriptInfo() { ScriptItemSignature = "<b>CaptureScreenshot</b>(enum fileLocation, string fileName)", ScriptItemDescription = "<i>Capture a screenshot and save the image with the specified filename at the specified location (1=USB, 2=SD, 3=ScriptFolder, 4=not used, 5=CustomerExtensions).</i>", ScriptItemReturnValue = "void", ScriptItemName = "CaptureScreenshot" });
            // Script object types are registered under the same constants that GetActionList
            // matches, so the script side and the action side share the same names.
            ProgrammingObjects.Add(VideoInputType, new ScriptInfo() { ScriptItemDescription = "List of Camera Ports", ScriptItemSignature = "<b>VideoInputIDs</b>" });
            ProgrammingObjects.Add(StringType, new ScriptInfo() { ScriptItemDescription = "List of Reserved Strings", ScriptItemSignature = "<b>StringIDs</b>" }); 
            ProgrammingObjects.Add(ColorType, new ScriptInfo() { ScriptItemDescription = "List of Color Types", ScriptItemSignature = "<b>ColorTypes</b>" });
            ProgrammingObjects.Add(ScreenObjectType, new ScriptInfo() { ScriptItemDescription = "List of Screen Objects", ScriptItemSignature = "<b>ScreenObjectIDs</b>" });
            ProgrammingObjects.Add(SmartObjectType, new ScriptInfo() { ScriptItemDescription = "List of Smart Objects", ScriptItemSignature = "<b>SmartObjectIDs</b>" });
            ProgrammingObjects.Add(AnimationType, new ScriptInfo() { ScriptItemDescription = "List of Animation Types", ScriptItemSignature = "<b>AnimationTypes</b>" });
            // The payload types are hidden from autocomplete and script generation but still
            // documented, with example text from Resources. Each signature is built from its own
            // constant so that it always matches the key.
            ProgrammingObjects.Add(ScreenAlphaDataType, new ScriptInfo
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ScreenAlphaDataType + "</b>",
                ScriptItemName = ScreenAlphaDataType,
                ScriptItemDescription = "<i>An object that holds screen alpha data.</i>",
                ScriptItemExample = Resources.ScreenAlphaDataExampleText
            });
            ProgrammingObjects.Add(ScreenColorDataType, new ScriptInfo
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ScreenColorDataType + "</b>",
                ScriptItemName = ScreenColorDataType,
                ScriptItemDescription = "<i>An object that holds screen color data.</i>",
                ScriptItemExample = Resources.ScreenColorDataExampleText
            });
            ProgrammingObjects.Add(ScreenPositionDataType, new ScriptInfo
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ScreenPositionDataType + "</b>",
                ScriptItemName = ScreenPositionDataType,
                ScriptItemDescription = "<i>An object that holds screen position data.</i>",
                ScriptItemExample = Resources.ScreenPositionDataExampleText
            });
            ProgrammingObjects.Add(ScreenRotationDataType, new ScriptInfo
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ScreenRotationDataType + "</b>",
                ScriptItemName = ScreenRotationDataType,
                ScriptItemDescription = "<i>An object that holds screen rotation data.</i>",
                ScriptItemExample = Resources.ScreenRotationDataExampleText
            });
            ProgrammingObjects.Add(ScreenScaleDataType, new ScriptInfo
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ScreenScaleDataType + "</b>",
                ScriptItemName = ScreenScaleDataType,
                ScriptItemDescription = "<i>An object that holds screen scale data.</i>",
                ScriptItemExample = Resources.ScreenScaleDataExampleText
            });
            // SetImage's example comes from ScreenSetImageExampleText, whose resource name differs
            // in pattern from the other DataExampleText resources.
            ProgrammingObjects.Add(ScreenSetImageDataType, new ScriptInfo
            {
                HideFromAutocomplete = true,
                HideFromScriptGeneration = true,
                ScriptItemSignature = "<b>" + ScreenSetImageDataType + "</b>",
                ScriptItemName = ScreenSetImageDataType,
                ScriptItemDescription = "<i>An object that holds ScreenSetImage data.</i>",
                ScriptItemExample = Resources.ScreenSetImageExampleText
            });
        }
        
        #endregion

        #region Overrides

        /// <summary>
        /// A null argument returns before base.Initialize runs. The data entity is replaced only
        /// when its exact runtime type is ApplicationDataEmpty, because GetType() == typeof(...)
        /// does not match subclasses. The swap happens before the base call, so the base setup
        /// already sees a ScreenApplicationData.
        /// </summary>
        protected override void Initialize(ApplicationInformation foundApp)
        {
            if (foundApp == null)
                return;

            if (foundApp.ApplicationDataEntity.GetType() == typeof(ApplicationDataEmpty))
                foundApp.ApplicationDataEntity = new ScreenApplicationData();

            base.Initialize(foundApp);
            
        }
        
        /// <summary>
        /// A null argument skips the base call as well. Otherwise the base fonts are gathered
        /// first, and then the ASCII character set is added for the group stored under the key
        /// "Default Font Group", passing 10 and false.
        /// </summary>
        public override void GatherFonts(ConfigurationRoot configurationRoot, FontsList fonts)
        {
            if (configurationRoot == null || fonts == null)
                return;
            base.GatherFonts(configurationRoot, fonts);
            Dictionary<string, string> fontText = new Dictionary<string, string>();
            CultureConfiguration.AddAsciiCharacters(fontText);
            FontGroup defaultFontGroup = configurationRoot.CultureConfiguration.FontGroups.FindByKey("Default Font Group") as FontGroup;
            fonts.Add(defaultFontGroup, 10, false, fontText);
            
        }
        /// <summary>
        /// The body is empty, so the screen application adds no files or data at this
        /// configuration-generation step and the base implementation is not called.
        /// </summary>
        protected override void OnGenerateConfiguration(ConfigurationRoot configuration, EntityDataSerializer serializer, string tarPath, List<FileDefinition> newList) 
        {
        }
        /// <summary>
        /// Runs the base checks first, then adds Critical errors for three problems: a language
        /// index out of range, a boot logo larger than the screen, and a logo choice that points at
        /// no usable logo. These checks read the current configuration, not the collection passed
        /// in.
        /// </summary>
        public override void Validate(ValidationItemCollection validationItems)
        {
            if (validationItems == null)
                return;
            base.Validate(validationItems);
            Variable languageSelection = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == "LanguageSelection");
            // Language indexes start at 0, so the highest valid initial value is Count - 1. For
            // example, with 2 languages a value of 1 passes and a value of 2 raises the error.
            if ((int)languageSelection.InitialValue > ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages.Count - 1)
            {
                validationItems.Add(new ValidationError("The variable 'LanguageSelection' has an initial value greater than the number of languages", "Variable", ErrorLevel.Critical));
            }
            // Filled by the per-logo calls below and read by the final logo-choice check, so those
            // calls must have run before it.
            List<int> validLogoIndexes = new List<int>();
            //Check for bootlogo errors.
            foreach (ScreenApplicationBootLogo logoImg in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.RotateBootLogoCollection)
            {
                //check for images larger than the size of the screen.
                ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(()=>
                {
                    // Each logo's bitmap is read and checked inside InvokeOnMainThread, and the
                    // same invoker runs every call in this method.
                    Image instance = logoImg.DeviceBootImageInstanceBitmap;
                    int screenOrientation = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation;
                    // At 0 or 180 degrees the image is compared with the screen as is; at 90 or
                    // 270 degrees the width and height are swapped. For example, on an 800x480
                    // screen at 90 degrees, an image 480 wide and 800 high passes, because 480 is
                    // not more than 480 and 800 is not more than 800. Any other orientation value
                    // skips the size check.
                    if (((screenOrientation == 180 || screenOrientation == 0) && (instance.Height > ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Height || instance.Width > ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Width))
                        || ((screenOrientation == 270 || screenOrientation == 90) && (instance.Width > ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Height || instance.Height > ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Width)))
                    {
                        // One error is added for each oversized logo, so several oversized logos
                        // produce several identical errors.
                        validationItems.Add(new ValidationError("Bootlogo images must be smaller than the display screen size.", "Screen", ErrorLevel.Critical));
                    }
                    // Only logos whose image instance is not ImageInstance.Empty become valid
                    // choices, recorded by their Index and not by their position in the
                    // collection.
                    if (logoImg.DeviceBootImageInstance != ImageInstance.Empty)
                        validLogoIndexes.Add(logoImg.Index);
                }, true);

            }
            //check that logoChoice is valid
            ConfigurationService.CurrentRootInvoker.InvokeOnMainThread(() =>
            {
                // The check is skipped when the variable is absent or its initial value is 0 or
                // less, so 0 is always accepted. A positive value must equal the Index of a logo
                // that has an image.
                Variable logoIndex = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FirstOrDefault(x => x.Name == StartupApplication.LogoChoiceVariableName);
                if (logoIndex != null && logoIndex.InitialValue > 0)
                {
                    if (!validLogoIndexes.Contains((int)logoIndex?.InitialValue))
                    {
                        validationItems.Add(new ValidationError($"{StartupApplication.LogoChoiceVariableName} value is not set to a valid logo index.", "Screen", ErrorLevel.Critical));
                    }
                }
            }, true);
        }
        /// <summary>
        /// Picks a branch by exact string equality on actionDataType, and any unmatched type falls
        /// through to the base class. Every branch builds a new collection except ScreenObjectType,
        /// which returns the configuration's own ScreenObjectList object.
        /// </summary>
        public override ConfigListItemCollection GetActionList(string actionDataType)
        {
            if (actionDataType == VideoInputType)
            {
                ConfigListItemCollection result = new ConfigListItemCollection();
                // Cameras are numbered from 1. With 2 cameras the items are ("Video 1", "Video_1",
                // "1", 1) and ("Video 2", "Video_2", "2", 2); with 0 cameras the list is empty.
                for (int x = 1; x <= ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.NumberOfCameras; x++)
                {
                    result.Add($"Video {x}", $"Video_{x}", x.ToString(), x);
                }
                return result;
            }
            else if (actionDataType == ScreenObjectType)
            {
                return ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList;
            }            
            else if (actionDataType == SmartObjectType || actionDataType == SmartGaugeType)
            {
                ConfigListItemCollection smartObjects = new ConfigListItemCollection();
                foreach(ConfigListItem resultItem in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList)
                {
                    // Pages in the screen object list are never offered as smart targets.
                    if (resultItem.Tag is Page)
                        continue;

                    // Because && binds tighter than ||, SmartRotaryGauge and SmartTextGauge are
                    // included for both types, while SmartTextWidget and SmartImageWidget are
                    // included only when actionDataType is SmartObjectType.
                    if (resultItem.Tag is SmartRotaryGauge || resultItem.Tag is SmartTextGauge || (resultItem.Tag is SmartTextWidget || resultItem.Tag is SmartImageWidget) && actionDataType == SmartObjectType)
                        smartObjects.Add(resultItem);
                }
                return smartObjects;
            }
            else if(actionDataType == BooleanType)
            {
                // Two fixed entries, with numeric values 1 for True and 0 for False.
                return new ConfigListItemCollection { { "True", "True", "1", 1 }, { "False", "False", "0", 0 } };
            }
            else if(actionDataType == FrameRateType)
            {
                ConfigListItemCollection frameRateList = new ConfigListItemCollection();
                // Produces 15 entries, 0 through 14, and each entry uses the same number for all
                // four fields.
                for(int i = 0; i < 15; i++)
                {
                    frameRateList.Add(i.ToString(), i.ToString(), i.ToString(), i);
                }
                return frameRateList;
            }
            else if(actionDataType == AnimationType)
            {
                ConfigListItemCollection  result = new ConfigListItemCollection();
                // The third field is written as a literal index while the fourth comes from the
                // enum value, so reordering ScreenAnimationStyle changes only the fourth.
                result.Add(ScreenAnimationStyle.Linear.ToString(), ScreenAnimationStyle.Linear.ToString(), 0.ToString(), (int)ScreenAnimationStyle.Linear);
                result.Add(ScreenAnimationStyle.FastInAccelerator.ToString(), ScreenAnimationStyle.FastInAccelerator.ToString(), 1.ToString(), (int)ScreenAnimationStyle.FastInAccelerator);
                result.Add(ScreenAnimationStyle.FastOutAccelerator.ToString(), ScreenAnimationStyle.FastOutAccelerator.ToString(), 2.ToString(), (int)ScreenAnimationStyle.FastOutAccelerator);
                return result;
            }
            else if(actionDataType == ColorType)
            {
                ConfigListItemCollection result = new ConfigListItemCollection();
                // Both the text and numeric fields come from the ScreenColorType value, so they
                // always match the enum.
                result.Add(ScreenColorType.Stroke.ToString(), ScreenColorType.Stroke.ToString(), ((int)ScreenColorType.Stroke).ToString(), (int)ScreenColorType.Stroke);
                result.Add(ScreenColorType.FillStart.ToString(), ScreenColorType.FillStart.ToString(), ((int)ScreenColorType.FillStart).ToString(), (int)ScreenColorType.FillStart);
                result.Add(ScreenColorType.FillEnd.ToString(), ScreenColorType.FillEnd.ToString(), ((int)ScreenColorType.FillEnd).ToString(), (int)ScreenColorType.FillEnd);
                return result;
            }
            else if(actionDataType == StringType)
            {
                ConfigListItemCollection result = new ConfigListItemCollection();
                // Strings are gathered once, and each reserved string's numeric value is its
                // string ID within that gathered set. The entries are sorted by Name.
                var strings = ConfigurationService.CurrentConfiguration.CultureConfiguration.GatherStrings();
                foreach (Programming.ReservedString reservedString in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.ReservedStrings.OrderBy(x => x.Name))
                    result.Add(reservedString.Name, reservedString.NameIdentifier, reservedString.GuidAsString, strings.GetStringID(reservedString.StringInstance));
                return result;
            }
            else if(actionDataType == SelectableObjectDataType)
            {
                // Only ListWidget items are offered, which matches the list-selection and scroll
                // actions that use this type.
                ConfigListItemCollection selectableObjects = new ConfigListItemCollection();
                foreach (ConfigListItem resultItem in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList)
                {
                    if (resultItem.Tag is ListWidget)
                        selectableObjects.Add(resultItem);
                }
                return selectableObjects;
            }
            else
                return base.GetActionList(actionDataType);
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Walks the object tree depth-first, adding each object that has a non-empty
        /// NameIdentifier and then recursing into container children. An unnamed container is not
        /// listed, but its named children still are. foreach casts every element to ScreenObject,
        /// so any other element type throws InvalidCastException.
        /// </summary>
        private static void GetScreenObjects(ConfigListItemCollection collection, IEnumerable<object> gauges)
        {
            foreach (ScreenObject s in gauges)
            {
                if (!String.IsNullOrEmpty(s.NameIdentifier))
                    collection.Add(s.DisplayName, s.NameIdentifier, s.ObjectId.ToString(), s.ObjectId);
                ContainerWidget cw = s as ContainerWidget;
                if (cw != null)
                    GetScreenObjects(collection, cw.Children);
            }
        }

        #endregion
    }
}
