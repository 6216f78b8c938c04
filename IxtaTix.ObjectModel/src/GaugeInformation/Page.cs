/*
 * Models one screen page of the gauge application. Its settings are stored as entity property
 * values, its widgets live in Children, and a separate Background collection is rebuilt on every
 * drawing pass. Page views refer to a page by its GUID string. So renaming, deleting, validating,
 * exporting and importing each walk the layers of ConfigurationService.CurrentConfiguration to
 * find the views that point at this page. Export copies those views and their trigger maps into
 * the package's secondary items, and import re-attaches them under a chosen layer.
 * GenerateDrawingPrimitives suspends change notification and undo tracking while it refills
 * Background, then asks the background items and the children to produce their primitives.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IxtaTix.ObjectModel.Programming;
using System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class Page : ScreenObject, IUndoManager, IHasName, IScreenObjectContainer, IScreenDesignerBackground
    {

        public static readonly EntityClass PageClass = new EntityClass("Page");
        /// <summary>
        /// Serialized in both the config-tool and large-device formats, and listed only among
        /// advanced properties in the "(Name)" group at display ordinal 199.
        /// </summary>
        public static readonly EntityProperty IncludeInProgrammingProperty = new EntityProperty((int)EntityPropertyIds.IncludeInProgramming, "IncludeInProgramming",
        "Include in Programming", "(Name)") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat, DisplayOrdinal = 199, IsAdvanced = true,
            HelpText = "Show this object in State Actions and Scripting" };
        /// <summary>
        /// Declared with only an id and a name; the collection itself is created in the constructor
        /// and can only be replaced from inside this class.
        /// </summary>
        public static readonly EntityProperty ChildrenProperty = new EntityProperty((int)EntityPropertyIds.Children, "Children");
        /// <summary>
        /// Change notification ignores this property, which fits GenerateDrawingPrimitives clearing
        /// and refilling the collection on every pass.
        /// </summary>
        public static readonly EntityProperty BackgroundProperty = new EntityProperty((int)EntityPropertyIds.BackGround, "Background", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { IgnoreInChangeNotification = true };
        public static readonly EntityProperty DisplayNameProperty = new EntityProperty((int)EntityPropertyIds.DisplayName, "DisplayName", "Display Name", "(Name)")
        {
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
            HelpText = "Name of the page for use in scripting and actions"
        };
        /// <summary>
        /// Stored under the EntityPropertyIds.View id but exposed with the name "Visible".
        /// </summary>
        public static readonly EntityProperty VisibleProperty = new EntityProperty((int)EntityPropertyIds.View, "Visible", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);
        /// <summary>
        /// The day and night colors use WidgetPropertyIds values rather than EntityPropertyIds, so
        /// they share ids with widget background colors.
        /// </summary>
        public static readonly EntityProperty BackGroundColorDayProperty = new EntityProperty((int)WidgetPropertyIds.BackgroundColorDay, "BackGroundColor_Day", "Day Color", "Background") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat, HelpText = "Color of the background when Day/Night is set to Day" };
        public static readonly EntityProperty BackGroundColorNightProperty = new EntityProperty((int)WidgetPropertyIds.BackgroundColorNight, "BackGroundColor_Night", "Night Color", "Background") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat, HelpText = "Color of the background when Day/Night is set to Night" };
        /// <summary>
        /// Holds an image GUID string; DayImageInstance resolves it through the culture image
        /// cache.
        /// </summary>
        public static readonly EntityImageIdProperty BackGroundImageDayProperty = new EntityImageIdProperty((int)WidgetPropertyIds.BackgroundImageDay, "BackGroundImage_Day")
        {
            IsAdvanced = true,
            Label = "Day Image",
            Group = "Background",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
            HelpText = "Image for the background when Day/Night is set to Day.  Replaces the color when specified"
        };
        public static readonly EntityImageIdProperty BackGroundImageNightProperty = new EntityImageIdProperty((int)WidgetPropertyIds.BackgroundImageNight, "BackGroundImage_Night")
        {
            IsAdvanced = true,
            Label = "Night Image",
            Group = "Background",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
            HelpText = "Image for the  background when Day/Night is set to Night  Replaces the color when specified"
        };

        #region Empty UndoManager

        /// <summary>
        /// Constructed with the argument 99, exposed through UndoManager, and cleared at the end of
        /// ImportItem.
        /// </summary>
        private readonly UndoStack undoManager = new UndoStack(99);

        #endregion

        /// <summary>
        /// Always true for a page.
        /// </summary>
        public bool Clip
        { get { return true; } }

        #region Clipable Foreground

        /// <summary>
        /// Each read returns a new empty list, and IsEmpty is always true; EmptyColor is AliceBlue
        /// at alpha 128, about half opacity.
        /// </summary>
        public IEnumerable<PositionedObject> Foreground => new List<PositionedObject>();

        public bool IsEmpty => true;

        public Color EmptyColor => Color.FromArgb(128, Color.AliceBlue);

        #endregion

        #region Properties

        /// <summary>
        /// When true, this page is shown in state actions and scripting
        /// </summary>
        public virtual bool IncludeInProgramming
        {
            get { return GetValue<bool>(IncludeInProgrammingProperty); }
            set { SetValue(IncludeInProgrammingProperty, value); }
        }

        public override string TypeDescription => "Page";

        public DrawingSize DrawingSize
        {
            get
            {
                // Orientation 0 or 180 keeps the hardware size; any other value swaps it. For
                // example, an 800 by 480 screen at orientation 90 gives a drawing size 480 wide
                // and 800 high.
                if (ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 180 || ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo.Orientation == 0)
                {
                    return ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.ToDrawingSize();
                }
                else return new DrawingSize(ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Height, ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.ScreenSize.Width);
            }
        }
        /// <summary>
        /// Returns the same stack held in undoManager, so both names reach one undo history.
        /// </summary>
        public UndoStack UndoManager { get { return undoManager; } }

        public override string DisplayName
        {
            get { return GetValue<string>(DisplayNameProperty); }
            set
            {

                // The old name is read before SetValue because it is the text that gets replaced
                // in the view names afterwards.
                string? oldDisplayName = DisplayName;
                SetValue(DisplayNameProperty, value);
                foreach (Layer nextLayer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    foreach (PageView nextView in nextLayer.PageViews)
                    {
                        // Only views that point at this page are renamed, and nothing is renamed
                        // while the previous name is null or empty.
                        if (nextView.Page == GuidAsString && !string.IsNullOrEmpty(oldDisplayName))
                        {
                            if (nextView.Name.Contains(oldDisplayName))
                            {
                                // Replace changes every occurrence of the old name. For example,
                                // old "Main" and new "Home" turn the view "Main View 2" into "Home
                                // View 2". Views whose names lack the old text keep them.
                                nextView.Name = nextView.Name.Replace(oldDisplayName, value);
                            }
                        }
                    }
                }
            }
        }

        #region IHasName

        /// <summary>
        /// Aliases DisplayName, so setting Name also renames the matching page views.
        /// </summary>
        public string Name { get { return DisplayName; } set { DisplayName = value; } }
        public int LayerIndex
        {
            get
            {
                // A page outside a Layer reports 1, the same index that Initialize and
                // GenerateDrawingPrimitives treat as the base layer.
                if (Parent is Layer)
                    return ((Layer)Parent).LayerIndex;
                else
                    return 1;
            }
        }
        #endregion



        public bool Visible
        {
            get { return GetValue<bool>(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        public EntityCollection<PositionedObject> Background
        {
            get { return GetValue<EntityCollection<PositionedObject>>(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        public Color BackGroundColor_Day
        {
            get { return GetValue<Color>(BackGroundColorDayProperty); }
            set { SetValue(BackGroundColorDayProperty, value); }
        }

        public Color BackGroundColor_Night
        {
            get { return GetValue<Color>(BackGroundColorNightProperty); }
            set { SetValue(BackGroundColorNightProperty, value); }
        }

        public string BackGroundImage_Day
        {
            get { return GetValue<string>(BackGroundImageDayProperty); }
            set { SetValue(BackGroundImageDayProperty, value); }
        }

        public string BackGroundImage_Night
        {
            get { return GetValue<string>(BackGroundImageNightProperty); }
            set { SetValue(BackGroundImageNightProperty, value); }
        }

        public ImageInstance DayImageInstance
        {
            // Looks up the image cache by the stored GUID string.
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[BackGroundImage_Day]; }
            set
            {
                // A null assignment is ignored, so the stored image id cannot be cleared through
                // this wrapper.
                if (value != null)
                {
                    BackGroundImage_Day = value.GuidAsString;
                }
            }
        }

        public ImageInstance NightImageInstance
        {
            // Same lookup as DayImageInstance, keyed by the night image id.
            get { return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[BackGroundImage_Night]; }
            set
            {
                if (value != null)
                {
                    BackGroundImage_Night = value.GuidAsString;
                }
            }
        }

        public EntityCollection<PositionedObject> Children
        {
            get { return GetValue<EntityCollection<PositionedObject>>(ChildrenProperty); }
            // Private setter: outside code can change the collection's contents but never replace
            // it.
            private set { SetValue(ChildrenProperty, value); }
        }

        #endregion

        /// <summary>
        /// Both collections are created up front so the getters return a collection from the start.
        /// </summary>
        public Page()
        {
            Children = new EntityCollection<PositionedObject>();
            Background = new EntityCollection<PositionedObject>();
        }



        #region EditableProperties

        /// <summary>
        /// Adds editors for the ImageInstance wrappers only on platforms without the large-device
        /// format. OnAddEditableProperty hides the raw image-id string properties, so these entries
        /// are how the images get edited there.
        /// </summary>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> properties = base.GetEditableProperties();
            if (!ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                properties.Add(new PropertyEditInfo()
                {
                    IsAdvanced = true,
                    HelpText = BackGroundImageDayProperty.HelpText,
                    PropertyName = "NightImageInstance",
                    PropertyType = typeof(ImageInstance),
                    PropertyLabel = "Night Image",
                    PropertyGroup = "Background"
                });
                properties.Add(new PropertyEditInfo()
                {
                    IsAdvanced = true,
                    HelpText = BackGroundImageNightProperty.HelpText,
                    PropertyName = "DayImageInstance",
                    PropertyType = typeof(ImageInstance),
                    PropertyLabel = "Day Image",
                    PropertyGroup = "Background"
                });
            }
            return properties;
        }
        /// <summary>
        /// Returning false keeps a property out of the designer's editable list; anything not
        /// filtered here is left to the base class.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null) { return false; }
            // The raw image ids, Background, Children and Visible are hidden on every platform.
            if (info.PropertyName == BackGroundImageDayProperty.PropertyName) { return false; }
            if (info.PropertyName == BackGroundImageNightProperty.PropertyName) { return false; }
            if (info.PropertyName == BackgroundProperty.PropertyName) { return false; }
            if (info.PropertyName == ChildrenProperty.PropertyName || info.PropertyName == VisibleProperty.PropertyName) { return false; }
            // On large-device platforms the base-layer background is drawn as a fixed white
            // rectangle in GenerateDrawingPrimitives, regardless of these colors.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
            {
                if (info.PropertyName == BackGroundColorNightProperty.PropertyName) { return false; } //Don't show this property in the designer untill background export format stuff is fleshed out
                if (info.PropertyName == BackGroundColorDayProperty.PropertyName) { return false; } //Don't show this property in the designer untill background export format stuff is fleshed out
            }
            return base.OnAddEditableProperty(info);

        }

        #endregion

        public override string ToString()
        {
            // Lets lists and pickers show the page by its display name.
            return DisplayName;
        }

        public List<PositionedObject> PositionedChildren
        {
            get
            {
                // Builds a new list on each read, so adding to it does not change Children.
                List<PositionedObject> children = new();
                foreach (var item in Children)
                {
                    // Children is already typed PositionedObject, so this test mainly drops null
                    // entries, because "is" yields false for null.
                    if (item is PositionedObject)
                    {
                        children.Add(item);
                    }
                }
                return children;
            }
        }

        #region Overrides of EntityBase

        protected override void OnDelete()
        {
            // The base deletion runs first; then every page view that points at this page is
            // removed from its layer.
            base.OnDelete();
            foreach (Layer nextLayer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                // ToArray takes a snapshot so Remove can run without breaking the enumeration of
                // PageViews.
                foreach (PageView nextView in nextLayer.PageViews.ToArray())
                {
                    if (nextView.Page == GuidAsString)
                    {
                        nextLayer.PageViews.Remove(nextView);
                    }
                }
            }
            // Children are cleared last, after the views that referenced this page are gone.
            Children.Clear();
        }

        #endregion

        #region Initialization

        public void Initialize(Layer currentLayer)
        {
            // A null layer leaves the page entirely uninitialized.
            if (currentLayer == null) { return; }
            DisplayName = "New Page";
            // The page inherits the layer's binary-format exclusion, so a page on an ignored layer
            // is ignored too.
            IgnoreInBinaryFormats = currentLayer.IgnoreInBinaryFormats;
            // White day and black night are kept only on layer index 1.
            BackGroundColor_Day = Color.White;
            BackGroundColor_Night = Color.Black;
            Visible = false;
            if (currentLayer.LayerIndex != 1) //If this isn't the base layer, make the background color transparent
            {
                // Transparent has alpha 0, so GenerateDrawingPrimitives adds no background
                // rectangle for pages on upper layers.
                BackGroundColor_Day = Color.Transparent;
                BackGroundColor_Night = Color.Transparent;
            }
        }

        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource? cancellationTokenSource = null)
        {

            // A null collection skips validation entirely, including the base checks.
            if (validationItems == null) { return; }
            base.OnValidate(validationItems);

            // Enum.GetValues returns the decoders in declaration order.
            IEnumerable<VideoDecoder> availableDecoders = new List<VideoDecoder>((VideoDecoder[])Enum.GetValues(typeof(VideoDecoder)));
            // Take keeps only the first NumberOfCameraDecoders of them. With 2, only the first two
            // enum values are valid and a widget on the third gets an error; with 0 every video
            // widget is flagged.
            availableDecoders = availableDecoders.Take(ConfigurationService.CurrentConfiguration.HardwareDefinition.ScreenCapabilities.NumberOfCameraDecoders); //Only the decoderes associated with the current screen
            Dictionary<string, VideoDecoder> videoGauges = new Dictionary<string, VideoDecoder>();

            //first check to look for invalid decoders
            foreach (PositionedObject nextObject in Children)
            {
                if (nextObject is VideoWidget vw)
                {
                    // Only video widgets without a LampElement are recorded for the
                    // duplicate-channel check below. Widgets with one are still checked for a
                    // valid decoder.
                    if (vw.LampElement == null)
                    {
                        // Keyed by widget GUID, so each recorded widget appears once with the
                        // decoder it uses.
                        videoGauges.Add(vw.GuidAsString, vw.Decoder);
                    }
                    if (!availableDecoders.Contains(vw.Decoder))
                    {
                        validationItems.Add(new ValidationError("The Video Decoder is not valid for this Video Widget", "Compile Validation", ErrorLevel.Low, vw));
                    }
                }
            }
            // For each decoder value and each view of this page, the loops count the recorded
            // widgets that the view contains on that decoder. If a view shows widgets A and B on
            // the same decoder, the count is 2 and the view gets an error; one error is added per
            // view per decoder that collides.
            foreach (VideoDecoder decoder in (VideoDecoder[])Enum.GetValues(typeof(VideoDecoder))) //Check for duplicate decoder usage
            {
                foreach (Layer nextLayer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
                {
                    foreach (PageView nextView in nextLayer.PageViews)
                    {
                        if (nextView.Page == GuidAsString)
                        {
                            int count = 0;
                            foreach (KeyValuePair<string, VideoDecoder> v in videoGauges)
                            {
                                if (nextView.ContainsGauge(v.Key) && decoder == v.Value)
                                {
                                    count++;
                                }
                            }
                            if (count > 1)
                            {
                                validationItems.Add(new ValidationError($"The Page View \"{nextView.Name}\" has more than one video widget on the same decoder channel.  Only one video widget can be active at a time for each decoder", "Compile Validation", ErrorLevel.Low, nextView));
                            }
                        }
                    }
                }
            }
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // A null package exports nothing, not even the children.
            if (package == null) { return; }
            Dictionary<string, ConfigurationEventBase> events = new();
            Dictionary<string, PageView> views = new();
            foreach (ConfigurationEventBase nextEvent in ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Events)
            {
                events.Add(nextEvent.GuidAsString, nextEvent);
            }
            Layer? owningLayer = null;
            // If several views across layers refer to this page, the last layer found wins as the
            // owning layer.
            foreach (Layer nextLayer in ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers)
            {
                foreach (PageView nextView in nextLayer.PageViews)
                {
                    views.Add(nextView.GuidAsString, nextView);
                    if (nextView.Page == GuidAsString)
                    {
                        owningLayer = nextLayer;
                    }
                }
            }
            // owningLayer stays null when no page view refers to this page, and an empty layer name
            // is then stored.
            ExternalKey = owningLayer?.Name ?? string.Empty;
            // Children are prepared before the page views so their items go into the package
            // first.
            foreach (PositionedObject child in PositionedChildren)
            {
                child.PrepareForExport(package, validationitems);
            }
            if (owningLayer != null)
            foreach (PageView nextView in owningLayer.PageViews)
            {
                if (nextView.Page == GuidAsString)
                {
                    // The view is copied so the exported item is separate from the live view in
                    // the layer.
                    PageView newView = nextView.Copy<PageView>(false);
                    package.SecondaryItems.Add(newView);
                    // An empty TriggerMap id yields a new empty map; otherwise the map with that
                    // GUID is looked up and copied. A deep copy of the result is what goes into
                    // the package.
                    TriggerMap nextMap = string.IsNullOrEmpty(newView.TriggerMap) ? new TriggerMap() : ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.TriggerMaps.Where((mapItem) => (mapItem.GuidAsString == newView.TriggerMap)).FirstOrDefault().Copy<TriggerMap>(false);
                    package.SecondaryItems.Add(nextMap.CopyDeep<TriggerMap>(false, true));
                    // The events of the copied view and the mappings of the trigger map are
                    // prepared too, so whatever they reference can join the package.
                    foreach (ViewEvent nextEvent in newView.Events)
                    {
                        nextEvent.PrepareForExport(package, validationitems);
                    }
                    foreach (TriggerMapping nextMapping in nextMap.TriggerMappings)
                    {
                        nextMapping.PrepareForExport(package, validationitems);
                    }
                }
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            if (nameShifts == null) { return; }
            if (package == null) { return; }
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            // The target layer is the one named by the import item's ToggleText, or "Main Layer"
            // when no import item is given.
            Layer? currentLayer = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers.Where((layerItem) => layerItem.Name == (exportItem != null ? exportItem.ToggleText : "Main Layer")).FirstOrDefault(); //The designated layer
            // The layer recorded at export time through ExternalKey.
            Layer? ownerLayer = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.Layers.Where((layerItem) => layerItem.Name == ExternalKey).FirstOrDefault(); //The owning layer
            // The page takes the target layer's binary-format exclusion, as Initialize does.
            IgnoreInBinaryFormats = currentLayer.IgnoreInBinaryFormats;
            currentLayer.Pages.Add(this);
            //attach children
            foreach (PositionedObject child in PositionedChildren)
            {
                // Children are imported with a null export item, so they are not tied to the
                // page's import item.
                child.ImportItem(package, null, reprocessItems, nameShifts);

            }
            //attach Page Views
            foreach (PageView od in package.SecondaryItems.Where((item) => item is PageView && ((PageView)item).Page == GuidAsString))
            {
                currentLayer.PageViews.Add(od);
                // Imported views never become the startup view on arrival.
                od.StartupView = false; //new views are not the startup view initially
                // When the page lands in a different layer from its owner, a name shift from
                // "Owner.View" to "Current.View" is recorded, for example "Main Layer.Gauges" to
                // "Overlay.Gauges". An existing key is left untouched so the dictionary's Add
                // never repeats a key.
                if (ownerLayer != null && currentLayer != ownerLayer && !nameShifts.ContainsKey(ownerLayer.Name + "." + od.Name))
                {
                    nameShifts.Add(ownerLayer.Name + "." + od.Name, currentLayer.Name + "." + od.Name);
                }
                foreach (ViewEvent child in od.Events)
                {
                    child.ImportItem(package, exportItem, reprocessItems, nameShifts);

                }
                // Each trigger map in the package whose GUID equals the view's TriggerMap id is
                // added to the configuration, and its mappings are imported.
                foreach (TriggerMap nextMap in package.SecondaryItems.Where(item => item is TriggerMap && item.GuidAsString == od.TriggerMap))
                {
                    ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.PageViewConfiguration.TriggerMaps.Add(nextMap);
                    foreach (TriggerMapping mapChild in nextMap.TriggerMappings)
                    {
                        mapChild.ImportItem(package, exportItem, reprocessItems, nameShifts);
                    }
                }
            }

            // Clears the undo history after all the import changes.
            undoManager.Clear();
        }

        /// <summary>
        /// Sets the simulation visibility of the page and its direct children to whether the given
        /// view contains their GUID. A null page updates only the children, and deeper descendants
        /// are not visited.
        /// </summary>
        public static void RefreshVisibleGauges(Page page, IScreenObjectContainer container, PageView pageView)
        {
            if (page != null)
            {
                page.SimulationVisible = pageView.ContainsGauge(page.GuidAsString);
            }
            foreach (ScreenObject nextElement in container.Children)
            {
                nextElement.SimulationVisible = pageView.ContainsGauge(nextElement.GuidAsString);
            }
        }
        #endregion


        #region IScreenDesignerBackground

        /// <summary>
        /// Returns only the primitives of the Background items, never those of Children. It
        /// reflects whatever the last GenerateDrawingPrimitives call put into Background.
        /// </summary>
        public override IEnumerable<ScreenPrimitive> GetDrawingPrimitives()
        {
            List<ScreenPrimitive> primitives = new List<ScreenPrimitive>();

            foreach (PositionedObject nextObject in Background)
            {
                primitives.AddRange(nextObject.GetDrawingPrimitives());
            }
            return primitives;
        }

        #endregion

        public override void GenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // Both suspend flags are saved and restored at the end instead of being reset to
            // false, so an outer caller that had already suspended them keeps that state.
            bool suspendState = EntityBase.SuspendChangeNotification;
            bool undoSuspendState = UndoManager.SuspendUndoTracking;
            EntityBase.SuspendChangeNotification = true;
            UndoManager.SuspendUndoTracking = true;
            // The existing collection is reused when present, and a new one is created only when
            // none is set.
            if (Background != null)
            {
                Background.Clear();
            }
            else
            {
                Background = new EntityCollection<PositionedObject>();
            }
            // On large-device platforms the base layer always gets one white rectangle sized to
            // the screen, whatever the configured colors or images are.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat) && LayerIndex == 1)
            {
                RectangleWidget r = new RectangleWidget()
                {
                    Height = (int)DrawingSize.Height,
                    Width = (int)DrawingSize.Width,
                    Visible = true,
                    FillColorEnd = Color.White,
                    FillColorBegin = Color.White
                };
                r.GenerateDrawingPrimitives(modes, currentFrame);
                Background.Add(r);
            }
            else
            {
                // For each mode requested, a set image wins over the color. A color rectangle is
                // added only when its alpha is above 0, so transparent upper-layer pages add
                // nothing.
                if (modes.HasFlag(DrawingMode.Day))//Add background day widget
                {
                    if (DayImageInstance != ImageInstance.Empty)
                    {
                        ImageWidget dayWidget = new ImageWidget()
                        {
                            DayImageInstance = DayImageInstance,
                            StretchImage = true
                        };
                        Background.Add(dayWidget);
                    }
                    else
                    {
                        if (BackGroundColor_Day.A > 0) //add something to cover the part of the screen we are rendering over
                        {
                            RectangleWidget dayRect = new RectangleWidget()
                            {
                                DrawMode = DrawingMode.Day,
                                FillColorEnd = BackGroundColor_Day,
                                FillColorBegin = BackGroundColor_Day,
                            };
                            Background.Add(dayRect);
                        }
                    }
                }
                // The night background follows the same rules as the day branch, using the night
                // image and color.
                if (modes.HasFlag(DrawingMode.Night))//Add background night widget
                {
                    if (NightImageInstance != ImageInstance.Empty)
                    {
                        ImageWidget nightWidget = new ImageWidget()
                        {
                            StretchImage = true,
                            NightImageInstance = NightImageInstance
                        };
                        Background.Add(nightWidget);
                    }
                    else
                    {
                        if (BackGroundColor_Night.A > 0)
                        {
                            RectangleWidget nightRect = new RectangleWidget()
                            {
                                DrawMode = DrawingMode.Night,
                                FillColorEnd = BackGroundColor_Night,
                                FillColorBegin = BackGroundColor_Night,

                            };
                            Background.Add(nightRect);
                        }
                    }
                }
                // Every background item is stretched to DrawingSize and made visible before it
                // generates. The large-device rectangle is sized in its initializer instead.
                foreach (PositionedObject nextBack in Background)
                {
                    nextBack.Height = (int)DrawingSize.Height;
                    nextBack.Width = (int)DrawingSize.Width;
                    nextBack.Visible = true;
                    nextBack.GenerateDrawingPrimitives(modes, currentFrame);
                }
            }

            // Children generate after the background, in collection order, in both branches.
            foreach (var nextElement in Children)
            {
                nextElement.GenerateDrawingPrimitives(modes, currentFrame);

            }

            // Restores the saved flags so later edits are tracked and notified again as before.
            EntityBase.SuspendChangeNotification = suspendState;
            UndoManager.SuspendUndoTracking = undoSuspendState;
        }
    }
}
