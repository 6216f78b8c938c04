/*
 * Defines a positioned map widget whose settings are all stored as entity properties. These are
 * three image ids (navigation, panning and selected-waypoint symbols), a collection of MapIconData
 * icons, per-type icon counts and drawing-state values. Each image id is a string, and a matching
 * ...Instance property resolves it through the current culture's image cache; those instances feed
 * Images, export and the editor list. OnGenerateDrawingPrimitives rebuilds the preview only on a
 * Day pass: it clears the old primitives, adds a map placeholder token and one image primitive per
 * symbol and icon, and refreshes the icon counts. OnAddEditableProperty and GetEditableProperties
 * work as a pair: the first hides the raw id, count and state properties, and the second appends
 * image pickers in their place.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;

using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation;
using System.Drawing;
using System.Linq;
using System;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class MapDrawingWidget : PositionedObject, IHasApplication
    {
        public static readonly EntityClass MapDrawingWidgetClass = new EntityClass("MapDrawingWidget");

        #region Event Properties

        /// <summary>
        /// Property for the <see cref="DrawCompleteEvent"/>.
        /// </summary>
        public static readonly EntityPointerProperty OnDrawCompleteEventProperty = new EntityPointerProperty(401, "DrawCompleteEvent") { Label = "Drawing Complete", Group = "Event", DisplayOrdinal = 3 };
        #endregion

        #region Public Properties

        /// <summary>
        /// Property for the <see cref="PanningSymbol"/> property.
        /// </summary>
        public static readonly EntityImageIdProperty PanningSymbolProperty = new EntityImageIdProperty(402, "PanningSymbol") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Property for the <see cref="NavigationIconImage"/> property.
        /// </summary>
        public static readonly EntityImageIdProperty NavigationIconImageProperty = new EntityImageIdProperty(403, "NavigationIconImage") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Image id of the symbol drawn under a selected waypoint. The "SelectedWayPoint" filter in
        /// OnAddEditableProperty hides it from the editor, and it is edited through
        /// SelectedWayPointImageInstance instead.
        /// </summary>
        public static readonly EntityImageIdProperty SelectedWayPointImageProperty = new EntityImageIdProperty(409, "SelectedWayPointImage") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Created with the label "Nav Symbol X" in group "Map Data". Whenever NavigationIconImage
        /// is assigned a non-empty image, this is set to half that image's width.
        /// </summary>
        public static readonly EntityProperty NavigationOffsetXProperty = new EntityProperty(442, "NavigationOffsetX", "Nav Symbol X", "Map Data");

        /// <summary>
        /// Created with the label "Nav Symbol Y" in group "Map Data". Whenever NavigationIconImage
        /// is assigned a non-empty image, this is set to half that image's height.
        /// </summary>
        public static readonly EntityProperty NavigationOffsetYProperty = new EntityProperty(443, "NavigationOffsetY", "Nav Symbol Y", "Map Data");

        /// <summary>
        /// Property for the <see cref="IconList"/> property.
        /// </summary>
        public static readonly EntityProperty IconListProperty = new EntityProperty(444, "IconList", "Icon List...", "Icons") { SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Property for <see cref="WayPointIconCount"/>.
        /// </summary>
        public static readonly EntityProperty WayPointIconCountProperty = new EntityProperty(445, "WayPointIconCount");

        /// <summary>
        /// Property for the <see cref="BuddyIconCount"/> property.
        /// </summary>
        public static readonly EntityProperty BuddyIconCountProperty = new EntityProperty(446, "BuddyIconCount");

        /// <summary>
        /// Property for the <see cref="POIIconCount"/> property.
        /// </summary>
        public static readonly EntityProperty POIIconCountProperty = new EntityProperty(447, "POIIconCount");

        /// <summary>
        /// Property for the <see cref="IsInitialized"/> property.
        /// </summary>
        public static readonly EntityProperty IsInitializedProperty = new EntityProperty(448, "IsInitialized");

        /// <summary>
        /// Property for the <see cref="DrawComplete"/> property.
        /// </summary>
        public static readonly EntityProperty DrawCompleteProperty = new EntityProperty(449, "DrawComplete");

        /// <summary>
        /// Property for the <see cref="WidgetName"/> property.
        /// </summary>
        public static readonly EntityProperty WidgetNameProperty = new EntityProperty(450, "WidgetName");


        /// <summary>
        /// Name of this widget in the Map Cache.
        /// </summary>
        public string WidgetName
        {
            // The value follows DisplayName: NotifyPropertyChanged copies it here, and the private
            // setter leaves that as the only way it changes from outside this class.
            get { return GetValue<string>(WidgetNameProperty); }
            private set { SetValue(WidgetNameProperty, value); }
        }

        /// <summary>
        /// Drawing complete state of the widget.
        /// </summary>
        public int DrawComplete
        {
            // Stored as an int, not a flag. Names containing "DrawComplete" are hidden from the
            // editor unless ConfigurationService.IsInternal is true.
            get { return GetValue<int>(DrawCompleteProperty); }
            set { SetValue(DrawCompleteProperty, value); }
        }

        /// <summary>
        /// Initialization flag kept as an entity property; the editor shows it only in internal
        /// configurations.
        /// </summary>
        public bool IsInitialized
        {
            get { return GetValue<bool>(IsInitializedProperty); }
            set { SetValue(IsInitializedProperty, value); }
        }

        ///<summary>
        ///Name of the event that is occurring when the draw is complete.
        ///</summary>
        public string DrawCompleteEvent
        {
            // Reads the pointer property whose display label is "Drawing Complete". Its name
            // "DrawCompleteEvent" contains "DrawComplete", so the editor hides it outside internal
            // configurations.
            get { return GetValue<string>(OnDrawCompleteEventProperty); }
            set { SetValue(OnDrawCompleteEventProperty, value); }
        }
        #endregion

        /// <summary>
        /// Fixed type name; BuildDefaultGauge also uses this text as the initial DisplayName.
        /// </summary>
        public override string TypeDescription
        {
            get
            {
                return "Map Drawing Widget";
            }
        }

        /// <summary>
        /// The icon associated with this entity.
        /// </summary>
        public override Image Icon
        {
            get
            {
                return Properties.Resources.map;
            }
        }

        /// <summary>
        /// Name of the waypoint image to display.
        /// </summary>
        public string SelectedWayPointImage
        {
            get
            {
                return (GetValue<string>(SelectedWayPointImageProperty));
            }
            set
            {
                SetValue(SelectedWayPointImageProperty, value);
            }
        }

        /// <summary>
        /// Reference to the image that is selected for this property.
        /// </summary>
        public ImageInstance SelectedWayPointImageInstance
        {
            get
            {
                // The cache is indexed by the stored id string on every read, so a changed id
                // takes effect on the next access without further bookkeeping.
                return (ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[SelectedWayPointImage]);
            }
            set
            {
                // A null assignment is ignored and keeps the current id; otherwise the instance's
                // GuidAsString becomes the stored id. The panning and navigation instance setters
                // follow the same rule.
                if (value != null)
                {
                    SelectedWayPointImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Name of the panning symbol to draw.
        /// </summary>
        public string PanningSymbol
        {
            get
            {
                return GetValue<string>(PanningSymbolProperty);
            }
            set
            {
                SetValue(PanningSymbolProperty, value);
            }
        }

        /// <summary>
        /// Reference to the image that is set for this property.
        /// </summary>
        public ImageInstance PanningSymbolInstance
        {
            get
            {
                return (ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[PanningSymbol]);
            }
            set
            {
                if (value != null)
                {
                    PanningSymbol = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Name of the navigation icon symbol to draw.
        /// </summary>
        public string NavigationIconImage
        {
            get
            {
                return GetValue<string>(NavigationIconImageProperty);
            }
            set
            {
                SetValue(NavigationIconImageProperty, value);
                // NavigationIconImageInstance is looked up again from the id just stored. Offsets
                // are reset only for a non-empty image, so switching to an empty image keeps the
                // previous offsets. Integer division truncates: a 33 x 20 image gives offsets 16
                // and 10.
                if (NavigationIconImageInstance != ImageInstance.Empty)
                {
                    NavigationOffsetX = NavigationIconImageInstance.Width / 2;
                    NavigationOffsetY = NavigationIconImageInstance.Height / 2;
                }
            }
        }

        /// <summary>
        /// Reference to the image that is set for this property.
        /// </summary>
        public ImageInstance NavigationIconImageInstance
        {
            get
            {
                return (ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[NavigationIconImage]);
            }
            set
            {
                if (value != null)
                {
                    NavigationIconImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// What Icons to display on the Map
        /// </summary>
        public EntityCollection<MapIconData> IconList
        {
            get
            {
                return (GetValue<EntityCollection<MapIconData>>(IconListProperty));
            }
            set
            {
                SetValue(IconListProperty, value);
            }
        }

        /// <summary>
        /// Number of Primitives in the graphic to be drawn layer.
        /// </summary>
        public int WayPointIconCount
        {
            get
            {
                return GetValue<int>(WayPointIconCountProperty);
            }
            set
            {
                SetValue(WayPointIconCountProperty, value);
            }
        }

        /// <summary>
        /// Number of Primitives in the graphic that represent the other buddy icons.
        /// </summary>
        public int BuddyIconCount
        {
            get
            {
                return GetValue<int>(BuddyIconCountProperty);
            }
            set
            {
                SetValue(BuddyIconCountProperty, value);
            }
        }

        /// <summary>
        /// Number of Primitives in the graphic that represent POI icons.
        /// </summary>
        public int POIIconCount
        {
            get
            {
                return GetValue<int>(POIIconCountProperty);
            }
            set
            {
                SetValue(POIIconCountProperty, value);
            }
        }


        public override List<ImageInstance> Images
        {
            get
            {
                // Extends the list returned by base.Images. It adds the panning, navigation and
                // selected-waypoint instances in that order, then one entry per icon in IconList
                // order, without filtering out empty images.
                List<ImageInstance> images = base.Images;

                images.Add(PanningSymbolInstance);
                images.Add(NavigationIconImageInstance);

                images.Add(SelectedWayPointImageInstance);
                // IconList must not be null here; the constructor starts it as an empty
                // collection.
                foreach (MapIconData item in IconList)
                {
                    images.Add(item.ImageInstance);
                }
                return images;
            }
        }
        /// <summary>
        /// The Grip type for rectangles is the All grip.
        /// </summary>
        public override GripType GripType
        {
            get
            {
                return GripType.All;

            }
        }

        /// <summary>
        /// X Offset for the position on the map with its image.
        /// </summary>
        public int NavigationOffsetX
        {
            get
            {
                return GetValue<int>(NavigationOffsetXProperty);
            }
            set
            {
                SetValue(NavigationOffsetXProperty, value);
            }
        }

        /// <summary>
        /// Y Offset for the position on the map with its image.
        /// </summary>
        public int NavigationOffsetY
        {
            get
            {
                return GetValue<int>(NavigationOffsetYProperty);
            }
            set
            {
                SetValue(NavigationOffsetYProperty, value);
            }
        }

        #region Public Methods
        /// <summary>
        /// Prepares the instance with default intrinsic configuration state.
        /// </summary>
        public override void BuildDefaultGauge()
        {
            // Base defaults are applied first, so the name and the 125 x 125 size set here take
            // precedence over them.
            base.BuildDefaultGauge();
            DisplayName = "Map Drawing Widget";
            Height = 125;
            Width = 125;
        }


        /// <summary>
        /// Constructor for the map drawing widget.
        /// </summary>
        public MapDrawingWidget()
        {
            // IconList starts as an empty collection so that Images, preview drawing and
            // MapIconData.IconIndex can enumerate it without a null check.
            SupportsTouch = true;
            IconList = new EntityCollection<MapIconData>();
        }
        #endregion
        #region Overrides
        public override Rectangle Bounds
        {
            get
            {
                // Bounds are built straight from this widget's stored position and size.
                return new Rectangle(X, Y, Width, Height);
            }
        }
        public override void SetBounds(int width, int height)
        {
            Height = height;
            Width = width;
        }
        #region Export Methods

        /// <summary>
        /// Handles all of the work required to allow this object to be exported to an external file.
        /// </summary>
        /// <param name="package">What we'll add the exported item to for later serialization.</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // Rejects a null package before any base export work, because the lines below
            // dereference package.ImageItems.
            Framework.Utility.Arg.ValidateNotNull(nameof(package), package);

            // After the base export, one ExportImageInfo is added per symbol image, using the same
            // three instances that Images reports first.
            base.PrepareForExport(package, validationitems);

            package.ImageItems.Add(new ExportImageInfo(PanningSymbolInstance));
            package.ImageItems.Add(new ExportImageInfo(NavigationIconImageInstance));
            package.ImageItems.Add(new ExportImageInfo(SelectedWayPointImageInstance));

        }

        /// <summary>
        /// Handles all the work required to import this entity.
        /// </summary>
        ///
        /// <param name="exportItem">The export item that holds our persistance.</param>
        /// <param name="reprocessItems">The list of items to be reprocessed once we bind back to real items.</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)//==Override
        {
            // Base import runs first. Then ImageWidgetBase.LoadImage is called once for each of
            // the three image-id properties that PrepareForExport packaged.
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            ImageWidgetBase.LoadImage(package, this, PanningSymbolProperty);
            ImageWidgetBase.LoadImage(package, this, NavigationIconImageProperty);
            ImageWidgetBase.LoadImage(package, this, SelectedWayPointImageProperty);
        }
        #endregion

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Returning false drops a property from the editor list; anything not rejected here is
            // decided by the base rule at the end.
            Framework.Utility.Arg.ValidateNotNull(nameof(info), info);

            //Never include these.
            if (info.PropertyName == NavigationIconImageProperty.PropertyName ||
                info.PropertyName.Contains("WayPointIcon") ||
                info.PropertyName.Contains("BuddyIcon") ||
                info.PropertyName.Contains("POIIcon") ||
                info.PropertyName.Contains("SelectedWayPoint"))
            {
                // These checks are substring matches. "WayPointIcon" also catches
                // WayPointIconCount, "BuddyIcon" catches BuddyIconCount, "POIIcon" catches
                // POIIconCount, and "SelectedWayPoint" catches the raw SelectedWayPointImage id.
                return false;
            }


            // The raw panning id is hidden; it is edited through the PanningSymbolInstance entry
            // that GetEditableProperties appends.
            if (info.PropertyName == PanningSymbolProperty.PropertyName)
            {
                return false;
            }

            // WidgetName is derived from DisplayName and is never edited directly.
            if (info.PropertyName == WidgetNameProperty.PropertyName)
            {
                return false;
            }

            // Outside internal configurations this also hides names containing IsInitialized,
            // DrawComplete (which covers DrawCompleteEvent too), IconList, or the label text
            // "Drawing Complete".
            if (!ConfigurationService.IsInternal)
            {
                //Don't show these when not internal
                if (info.PropertyName.Contains("IsInitialized") || info.PropertyName.Contains("DrawComplete") || info.PropertyName.Contains("IconList") || info.PropertyName.Contains("Drawing Complete"))
                {
                    return false;
                }
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Builds the editing metadata for the list of properties that can be edited.
        /// </summary>
        /// <returns>A property edit info list.</returns>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            // The three ImageInstance pickers are appended after the inherited list, in the "Map
            // Data" group that the offset properties use. Each one edits a raw id indirectly
            // through its ...Instance setter.
            List<PropertyEditInfo> properties = base.GetEditableProperties();
            properties.Add(new PropertyEditInfo()
            {
                PropertyName = nameof(NavigationIconImageInstance),
                PropertyLabel = "Navigation Symbol",
                PropertyGroup = "Map Data",
                PropertyType = typeof(ImageInstance),
                HelpText = "The image to display which represents the current location"
            });
            PropertyEditInfo propInfo = new PropertyEditInfo()
            {
                PropertyName = nameof(PanningSymbolInstance),
                PropertyLabel = "Panning Symbol",
                PropertyGroup = "Map Data",
                PropertyType = typeof(ImageInstance),
                HelpText = "Image to display which represents a panned location."
            };
            properties.Add(propInfo);

            PropertyEditInfo selectedPropInfo = new PropertyEditInfo()
            {
                PropertyName = nameof(SelectedWayPointImageInstance),
                PropertyLabel = "Selected Icon",
                PropertyGroup = "Map Data",
                PropertyType = typeof(ImageInstance),
                HelpText = "This image is drawn under the waypoint when it is selected."
            };
            properties.Add(selectedPropInfo);

            return (properties);
        }

        public override void NotifyPropertyChanged(EntityProperty entityProperty, object value, object previousValue, object reference = null)
        {
            // Base notification runs first. A DisplayName change is then mirrored into WidgetName,
            // and every other property passes through untouched.
            base.NotifyPropertyChanged(entityProperty, value, previousValue, reference);

            if (entityProperty == DisplayNameProperty)
            {
                WidgetName = DisplayName;
            }
        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // The token primitive is filled in and added only inside the Day branch below.
            TokenizedDrawingPrimitive tokenPrimitive = new TokenizedDrawingPrimitive();

            // Regeneration happens only when modes is exactly DrawingMode.Day. A Night or combined
            // value skips the whole body and leaves the existing Primitives in place.
            if (modes == DrawingMode.Day)
            {
                // Clear all primitives
                foreach (ScreenPrimitive primitive in Primitives.ToArray())
                {
                    // Iterating a ToArray snapshot allows each primitive to be removed from
                    // Primitives inside the loop. Disposable primitives are disposed as they are
                    // removed.
                    Primitives.Remove(primitive);
                    if (primitive is IDisposable)
                    {
                        (primitive as IDisposable).Dispose();
                    }
                }

                // The placeholder is tagged for both Day and Night, so a single Day pass supplies
                // the map image for both modes.
                modes = DrawingMode.Day | DrawingMode.Night;

                tokenPrimitive.DrawingMode = modes;
                tokenPrimitive.Height = Height;
                tokenPrimitive.Width = Width;
                // The resource map image stands in for live map content and is sized to the whole
                // widget.
                tokenPrimitive.ImageToDraw = Properties.Resources.MapImage;
                Primitives.Add(tokenPrimitive);

                ImagePrimitive tempPrimitive = new ImagePrimitive
                {
                    DrawingMode = DrawingMode.None,
                    ImageValueInstance = NavigationIconImageInstance
                };
                // Because && binds tighter than ||, a primitive is added when its image is not
                // ImageInstance.Empty, or whenever the parent is not a ContainerWidget, even for
                // an empty image. The navigation symbol is centred: for a 125 x 125 widget and a
                // 20 x 20 image, X = 62 - 10 = 52 and Y = 52.
                if (tempPrimitive.ImageValueInstance != ImageInstance.Empty && tempPrimitive != null || !(Parent is ContainerWidget))
                {
                    tempPrimitive.X = Width / 2 - tempPrimitive.ImageValueInstance.Width / 2;
                    tempPrimitive.Y = Height / 2 - tempPrimitive.ImageValueInstance.Height / 2;
                    tempPrimitive.XScale = 1;
                    tempPrimitive.YScale = 1;
                    tempPrimitive.Width = tempPrimitive.ImageValueInstance.Width;
                    tempPrimitive.Height = tempPrimitive.ImageValueInstance.Height;
                    Primitives.Add(tempPrimitive);
                }

                tempPrimitive = new ImagePrimitive
                {
                    DrawingMode = DrawingMode.None,
                    ImageValueInstance = PanningSymbolInstance
                };
                if (tempPrimitive.ImageValueInstance != ImageInstance.Empty && tempPrimitive != null || !(Parent is ContainerWidget))
                {
                    // The panning symbol is centred on the point a quarter across and three
                    // quarters down. With a 125 x 125 widget and a 20 x 20 image, X = 31 - 10 = 21
                    // and Y = 125 - 31 - 10 = 84.
                    tempPrimitive.X = Width / 4 - tempPrimitive.ImageValueInstance.Width / 2;
                    tempPrimitive.Y = Height - Height / 4 - tempPrimitive.ImageValueInstance.Height / 2;
                    tempPrimitive.Width = tempPrimitive.ImageValueInstance.Width;
                    tempPrimitive.Height = tempPrimitive.ImageValueInstance.Height;
                    Primitives.Add(tempPrimitive);
                }

                tempPrimitive = new ImagePrimitive
                {
                    DrawingMode = DrawingMode.None,
                    ImageValueInstance = SelectedWayPointImageInstance
                };
                if (tempPrimitive.ImageValueInstance != ImageInstance.Empty && tempPrimitive != null || !(Parent is ContainerWidget))
                {
                    // The selected-waypoint image uses the same anchor as the panning symbol, so
                    // the two overlap. This one is added to Primitives after the panning symbol.
                    tempPrimitive.X = Width / 4 - tempPrimitive.ImageValueInstance.Width / 2;
                    tempPrimitive.Y = Height - Height / 4 - tempPrimitive.ImageValueInstance.Height / 2;
                    tempPrimitive.Width = tempPrimitive.ImageValueInstance.Width;
                    tempPrimitive.Height = tempPrimitive.ImageValueInstance.Height;
                    Primitives.Add(tempPrimitive);
                }

                // The three counts are recomputed from IconList on every Day pass, before the icon
                // primitives are added.
                WayPointIconCount = IconList.Count(x => x.IconType == MapIconTypes.WayPointIcon);
                BuddyIconCount = IconList.Count(x => x.IconType == MapIconTypes.BuddyIcon);
                POIIconCount = IconList.Count(x => x.IconType == MapIconTypes.CustomPOI);

                // Icons are added grouped by the integer value of IconType. OrderBy is stable, so
                // within one type the IconList order is kept, which matches the positions
                // MapIconData.IconIndex reports. Each icon is placed at 0,0 with its image's own
                // size.
                foreach (MapIconData item in IconList.OrderBy(x => (int)x.IconType))
                {
                    tempPrimitive = new ImagePrimitive
                    {
                        DrawingMode = DrawingMode.None,
                        ImageValueInstance = item.ImageInstance
                    };
                    if (tempPrimitive.ImageValueInstance != ImageInstance.Empty && tempPrimitive != null || !(Parent is ContainerWidget))
                    {
                        tempPrimitive.X = 0;
                        tempPrimitive.Y = 0;
                        tempPrimitive.Width = tempPrimitive.ImageValueInstance.Width;
                        tempPrimitive.Height = tempPrimitive.ImageValueInstance.Height;
                        Primitives.Add(tempPrimitive);
                    }
                }
            }
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // A null serializer returns early, so the base start-of-serialization step is skipped
            // entirely.
            if (serializer == null)
            {
                return;
            }
            base.SerializationStarted(serializer);
        }
        #endregion
    }
}
