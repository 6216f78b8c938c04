using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// This is the configuration entity for the map application widget. Its values live in
    /// EntityProperty slots identified by numeric IDs, and those IDs must stay unique and stable
    /// for serialization.
    /// </summary>
    public class MapWidget : ApplicationWidget
    {
        #region Class Definitions
        /// <summary>
        /// Entity class definition for base values
        /// </summary>
        public static readonly EntityClass ApplicationWidgetClass = new EntityClass("MapWidget");

        /// <summary>
        /// Definition of the x position for the compass point
        /// </summary>
        public static readonly EntityProperty CompassXProperty = new EntityProperty(402, "CompassX", "Compass X Position", "Map Data") { HelpText = "X position of the compass image from the bottom left of the map widget" };

        /// <summary>
        /// Definition of the y position for the compass point
        /// </summary>
        public static readonly EntityProperty CompassYProperty = new EntityProperty(403, "CompassY", "Compass Y Position", "Map Data") { HelpText = "Y position of the compass image from the bottom left of the map widget" };

        /// <summary>
        /// Definition of the image to use for the compass
        /// </summary>
        public static readonly EntityImageIdProperty ImageProperty = new EntityImageIdProperty(404, "Image") { HelpText = "X position of the compass image from the bottom left of the map widget" };

        /// <summary>
        /// Definition of the font height for drawing the scaling information
        /// </summary>
        public static readonly EntityProperty FontHeightProperty = new EntityProperty(406, "FontHeight") { Label = "Font Height", Group = "Scaling Font", DecimalPlaces = 0, MaxValue = 100, MinValue = 4, HelpText = "Font Group to use for drawing the scaling text" };

        /// <summary>
        /// Definition of the font group to use for drawing the scaling infromation
        /// </summary>
        public static new readonly FontGroupProperty FontGroupProperty = new FontGroupProperty(407, "FontGroup") { Label = "Font Group", Group = "Scaling Font", HelpText = "Font Height to use for drawing the scaling text" };

        /// <summary>
        /// Definition of the X offset from the bottom left corner of the app for the scaling scale
        /// </summary>
        public static readonly EntityProperty ScalingXProperty = new EntityProperty(408, "ScalingX") { Label = "Scaling X", Group = "Scaling", HelpText = "X position of the scaling bar from teh bottom left of the map widget" };

        /// <summary>
        /// Definition of the Y offset from the bottom left corner of the app for the scaling scale
        /// </summary>
        public static readonly EntityProperty ScalingYProperty = new EntityProperty(409, "ScalingY") { Label = "Scaling Y", Group = "Scaling", HelpText = "Y position of the scaling bar from teh bottom left of the map widget" };

        /// <summary>
        /// Definition of the width of the upper bar for the scaling scale
        /// </summary>
        public static readonly EntityProperty ScalingWidthProperty = new EntityProperty(410, "ScalingWidth") { Label = "Scaling Width", Group = "Scaling", HelpText = "Width of the scaling bar" };

        /// <summary>
        /// Definition of the height of the scaling scale
        /// </summary>
        public static readonly EntityProperty ScalingHeightProperty = new EntityProperty(411, "ScalingHeight") { Label = "Scaling Height", Group = "Scaling", HelpText = "Height of the scaling bar" };

        /// <summary>
        /// Definition of the width of the lines used to draw the scaling scale
        /// </summary>
        public static readonly EntityProperty ScalingLineWidthProperty = new EntityProperty(412, "ScalingLineWidth") { Label = "Scaling Line Width", Group = "Scaling", HelpText = "Width of the the scaling bar lines" };

        /// <summary>
        /// Definition the multi-language text decriptor for the scanlabel
        /// </summary>
        public static readonly EntityProperty ScalingLabelTextProperty = new EntityProperty(415, "ScalingLabelText") { Label = "Scaling Label", Group = "Scaling", HelpText = "Multi-Language text value to display under tje scaling bar" };

        /// <summary>
        /// Definition of the image display when maps are loading
        /// </summary>
        public static readonly EntityImageIdProperty LoadingImageProperty = new EntityImageIdProperty(317, "LoadingImage");

        /// <summary>
        /// Definition of the number of decimals to display in the scaling scale
        /// </summary>
        public static readonly EntityProperty DecimalsProperty = new EntityProperty(418, "Decimals") { Label = "Decimals", Group = "Scaling", HelpText = "Number of decimal places to show in scaling display" };

        /// <summary>
        /// Definition of the length of the lines used to tell the gps position
        /// </summary>
        public static readonly EntityProperty PanningLineLengthProperty = new EntityProperty(419, "PanningLineLength") { Label = "Line Length", Group = "Panning", HelpText = "Length of the lines used to display the pan position." };

        /// <summary>
        /// Definition of the width of the lines used to tell the gps position
        /// </summary>
        public static readonly EntityProperty PanningLineWidthProperty = new EntityProperty(420, "PanningLineWidth") { Label = "Line Width", Group = "Panning", HelpText = "Width of the lines used to display the pan position." };

        /// <summary>
        /// Definition of the width of the outline for the panning location
        /// </summary>
        public static readonly EntityProperty PanningOutlineWidthProperty = new EntityProperty(421, "PanningOutlineWidth") { Label = "Outline Width", Group = "Panning", HelpText = "Width of outline around the panning indicator" };

        /// <summary>
        /// Definition of the color of the panning location
        /// </summary>
        public static readonly EntityProperty PanningLineColorProperty = new EntityProperty(422, "PanningLineColor") { Label = "Line Color", Group = "Panning", HelpText = "Color of the panning indicator" };

        /// <summary>
        /// Definition of the color of the outline location
        /// </summary>
        public static readonly EntityProperty PanningOutlineColorProperty = new EntityProperty(423, "PanningOutlineColor") { Label = "Outline Color", Group = "Panning", HelpText = "Color of the outline of the panning indicator." };

        /// <summary>
        /// Definition of the units that the scaling display uses
        /// </summary>
        public static readonly EntityProperty ScalingUnitIDProperty = new EntityProperty(424, "ScalingUnitID", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { Label = "Scaling Units", Group = "Scaling" };

        /// <summary>
        /// Definition of the Depth unit property
        /// </summary>
        public static readonly EntityProperty DepthUnitIDProperty = new EntityProperty(425, "DepthUnitID", SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat) { Label = "Depth Units", Group = "Depth" };
        #endregion

        #region Navigation Symbol

        /// <summary>
        /// Definition for the left margin distance
        /// </summary>
        public static readonly EntityProperty ClearanceLeftProperty = new EntityProperty(426, "ClearanceLeft", "Left Margin", "Clearance");

        /// <summary>
        /// Definition for the right margin distance
        /// </summary>
        public static readonly EntityProperty ClearanceRightProperty = new EntityProperty(427, "ClearanceRight", "Right Margin", "Clearance");

        /// <summary>
        /// Definition for the top margin distance
        /// </summary>
        public static readonly EntityProperty ClearanceTopProperty = new EntityProperty(428, "ClearanceTop", "Top Margin", "Clearance");

        /// <summary>
        /// Definition for the bottom margin distance
        /// </summary>
        public static readonly EntityProperty ClearanceBottomProperty = new EntityProperty(429, "ClearanceBottom", "Bottom Margin", "Clearance");

        /// <summary>
        /// Definition for the Navigation symbol height property
        /// </summary>
        public static readonly EntityProperty NavigiationSymbolHeightProperty = new EntityProperty(430, "NavigiationSymbolHeight", "Height", "Navigation Symbol");

        /// <summary>
        /// Definition for the Navigation symbol width property
        /// </summary>
        public static readonly EntityProperty NavigiationSymbolWidthProperty = new EntityProperty(431, "NavigiationSymbolWidth", "Width", "Navigation Symbol");

        /// <summary>
        /// Definition for the Navigation symbol indentation property
        /// </summary>
        public static readonly EntityProperty NavigationSymbolIndentationProperty = new EntityProperty(432, "NavigationSymbolIndentation", "Indentation", "Navigation Symbol");


        /// <summary>
        /// Definition for the Navigation symbol color property
        /// </summary>
        public static readonly EntityProperty NavigationSymbolColorProperty = new EntityProperty(433, "NavigationSymbolColor", "Color", "Navigation Symbol");

        /// <summary>
        /// Definition for the Navigation symbol border size property
        /// </summary>
        public static readonly EntityProperty NavigationSymbolBorderSizeProperty = new EntityProperty(434, "NavigationSymbolBorderSize", "Border Size", "Navigation Symbol");

        /// <summary>
        /// Definition for the Navigation symbol border color property
        /// </summary>
        public static readonly EntityProperty NavigationSymbolBorderColorProperty = new EntityProperty(435, "NavigationSymbolBorderColor", "Border Color", "Navigation Symbol");

        /// <summary>
        /// Gets or sets the color of the Navigation symbol
        /// </summary>
        public Color NavigationSymbolColor
        {
            get { return this.GetValue<Color>(NavigationSymbolColorProperty); }
            set { this.SetValue(NavigationSymbolColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the border color of the Navigation symbol
        /// </summary>
        public Color NavigationSymbolBorderColor
        {
            get { return this.GetValue<Color>(NavigationSymbolBorderColorProperty); }
            set { this.SetValue(NavigationSymbolBorderColorProperty, value); }
        }



        /// <summary>
        /// Gets or sets the height of the Navigation symbol
        /// </summary>
        public int NavigiationSymbolHeight
        {
            get { return this.GetValue<int>(NavigiationSymbolHeightProperty); }
            set { this.SetValue(NavigiationSymbolHeightProperty, value); }
        }


        /// <summary>
        /// Gets or sets the width of the Navigation symbol
        /// </summary>
        public int NavigiationSymbolWidth
        {
            get { return this.GetValue<int>(NavigiationSymbolWidthProperty); }
            set { this.SetValue(NavigiationSymbolWidthProperty, value); }
        }


        /// <summary>
        /// Gets or sets the indentation of the Navigation symbol
        /// </summary>
        public int NavigationSymbolIndentation
        {
            get { return this.GetValue<int>(NavigationSymbolIndentationProperty); }
            set { this.SetValue(NavigationSymbolIndentationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the border size of the Navigation symbol
        /// </summary>
        public int NavigationSymbolBorderSize
        {
            get { return this.GetValue<int>(NavigationSymbolBorderSizeProperty); }
            set { this.SetValue(NavigationSymbolBorderSizeProperty, value); }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the description of the type of class being edited
        /// </summary>
        public override string TypeDescription => "Map Widget";

        /// <summary>
        /// Gets a image showing the icon to display indicating the application type
        /// </summary>
        public override Image Icon => Resources.map;

        /// <summary>
        /// Gets or sets the X position of the compass image from teh bottom left corner of the map widget.  Postion is based on the center of the graphic
        /// </summary>
        public int CompassX
        {
            get { return this.GetValue<int>(CompassXProperty); }
            set { this.SetValue(CompassXProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Y position of the compass image from teh bottom left corner of the map widget.  Postion is based on the center of the graphic
        /// </summary>
        public int CompassY
        {
            get { return this.GetValue<int>(CompassYProperty); }
            set { this.SetValue(CompassYProperty, value); }
        }


        /// <summary>
        /// Gets or sets the a Guid pointer to the definition of the image to use for the compass graphic
        /// </summary>
        public string Image
        {
            get { return this.GetValue<string>(ImageProperty); }
            set { this.SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the an image instance to use as the compass graphic
        /// </summary>
        public ImageInstance ImageInstance
        {
            get
            {
                // The lookup is keyed by the Image GUID string. What a missing or empty key yields
                // depends on ImageCache.
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.Image];
            }

            set
            {
                if (value != null)
                {
                    // Assigning null is ignored, so the previous image is kept rather than
                    // cleared.
                    this.Image = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Gets or sets the left clearance spacing
        /// </summary>
        public int ClearanceLeft
        {
            get { return this.GetValue<int>(ClearanceLeftProperty); }
            set { this.SetValue(ClearanceLeftProperty, value); }
        }

        /// <summary>
        /// Gets or sets the right clearance spacing
        /// </summary>
        public int ClearanceRight
        {
            get { return this.GetValue<int>(ClearanceRightProperty); }
            set { this.SetValue(ClearanceRightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the top clearance spacing
        /// </summary>
        public int ClearanceTop
        {
            get { return this.GetValue<int>(ClearanceTopProperty); }
            set { this.SetValue(ClearanceTopProperty, value); }
        }


        /// <summary>
        /// Gets or sets the bottom clearance space
        /// </summary>
        public int ClearanceBottom
        {
            get { return this.GetValue<int>(ClearanceBottomProperty); }
            set { this.SetValue(ClearanceBottomProperty, value); }
        }

        /// <summary>
        /// Gets or sets the a Guid pointer to the font group to use for drawing the scaling information
        /// </summary>
        public string FontGroup
        {
            get { return this.GetValue<string>(FontGroupProperty); }
            set { this.SetValue(FontGroupProperty, value); }
        }

        /// <summary>
        /// Gets or sets the font Height to use for drawing the scaling information
        /// </summary>
        public int FontHeight
        {
            get { return this.GetValue<int>(FontHeightProperty); }
            set { this.SetValue(FontHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the X position of the scaling scale from teh bottom left corner of the map widget.
        /// </summary>
        public int ScalingX
        {
            get { return this.GetValue<int>(ScalingXProperty); }
            set { this.SetValue(ScalingXProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Y position of the scaling scale from teh bottom left corner of the map widget.  
        /// </summary>
        public int ScalingY
        {
            get { return this.GetValue<int>(ScalingYProperty); }
            set { this.SetValue(ScalingYProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the scaling scale
        /// </summary>
        public int ScalingWidth
        {
            get { return this.GetValue<int>(ScalingWidthProperty); }
            set { this.SetValue(ScalingWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the scaling scale
        /// </summary>
        public int ScalingHeight
        {
            get { return this.GetValue<int>(ScalingHeightProperty); }
            set { this.SetValue(ScalingHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the lines used to draw the scaling scale
        /// </summary>
        public int ScalingLineWidth
        {
            get { return this.GetValue<int>(ScalingLineWidthProperty); }
            set { this.SetValue(ScalingLineWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Unit ID to use for the scaling scale
        /// </summary>
        public string ScalingUnitID
        {
            get { return this.GetValue<string>(ScalingUnitIDProperty); }
            set { this.SetValue(ScalingUnitIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Unit ID to use for the depth display
        /// </summary>
        public string DepthUnitID
        {
            get { return this.GetValue<string>(DepthUnitIDProperty); }
            set { this.SetValue(DepthUnitIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the multi-language text displayed under the scaling scale
        /// </summary>
        public StringInstanceSet ScalingLabelText
        {
            get { return this.GetValue<StringInstanceSet>(ScalingLabelTextProperty); }
            set { this.SetValue(ScalingLabelTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the a Guid pointer to the definition of the image to use for when the app is loading
        /// </summary>
        public string LoadingImage
        {
            get { return this.GetValue<string>(LoadingImageProperty); }
            set { this.SetValue(LoadingImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the an image instance to use as the loading graphic
        /// </summary>
        public ImageInstance LoadingImageInstance
        {
            get
            {
                return ConfigurationService.CurrentConfiguration.CultureConfiguration.ImageCache[this.LoadingImage];
            }

            set
            {
                if (value != null)
                {
                    // Assigning null is ignored here as well, so the loading image stays set.
                    this.LoadingImage = value.GuidAsString;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of decimals to display on the scaling scale
        /// </summary>
        public int Decimals
        {
            get { return this.GetValue<int>(DecimalsProperty); }
            set { this.SetValue(DecimalsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the lenght of the lines used to display the panning infromation
        /// </summary>
        public int PanningLineLength
        {
            get { return this.GetValue<int>(PanningLineLengthProperty); }
            set { this.SetValue(PanningLineLengthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the lines used to display the panning infromation
        /// </summary>
        public int PanningLineWidth
        {
            get { return this.GetValue<int>(PanningLineWidthProperty); }
            set { this.SetValue(PanningLineWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the outline for the pining display
        /// </summary>
        public int PanningOutlineWidth
        {
            get { return this.GetValue<int>(PanningOutlineWidthProperty); }
            set { this.SetValue(PanningOutlineWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the panning indicator
        /// </summary>
        public Color PanningLineColor
        {
            get { return this.GetValue<Color>(PanningLineColorProperty); }
            set { this.SetValue(PanningLineColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the outline of the panning indicator
        /// </summary>
        public Color PanningOutlineColor
        {
            get { return this.GetValue<Color>(PanningOutlineColorProperty); }
            set { this.SetValue(PanningOutlineColorProperty, value); }
        }

        /// <summary>
        /// Gets the list of images referenced by the guage
        /// </summary>
        public override List<ImageInstance> Images
        {
            get
            {
                List<ImageInstance> l = base.Images;

                // Add on Base Image
                l.Add(this.ImageInstance);
                // Both images are added without checks, so the list can hold whatever the cache
                // returns for an unset GUID.
                l.Add(this.LoadingImageInstance);
                return l;

            }
        }

        /// <summary>
        /// Gets a list of the string instances referenced by the widget
        /// </summary>
        public override List<StringInstanceSet> Strings
        {
            get
            {
                List<StringInstanceSet> l = base.Strings;
                l.Add(this.ScalingLabelText);
                return l;
            }
        }



        /// <summary>
        /// Gets or sets the multiply conversion factor for the scaling units
        /// </summary>
        public float ConversionMultiply
        {
            get { return this.GetValue<float>(ConversionMultiplyProperty); }
            set { this.SetValue(ConversionMultiplyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the post add coversion factor for the scaling units
        /// </summary>
        public float ConversionPostAdd
        {
            get { return this.GetValue<float>(ConversionPostAddProperty); }
            set { this.SetValue(ConversionPostAddProperty, value); }
        }
        /// <summary>
        /// Gets or sets the multiply conversion factor for the depth units
        /// </summary>
        public float DepthMultiply
        {
            get { return this.GetValue<float>(DepthMultiplyProperty); }
            set { this.SetValue(DepthMultiplyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the post add coversion factor for the depth units
        /// </summary>
        public float DepthPostAdd
        {
            get { return this.GetValue<float>(DepthPostAddProperty); }
            set { this.SetValue(DepthPostAddProperty, value); }
        }

        /// <summary>
        /// Definition for the export multiply property
        /// </summary>
        public static readonly EntityProperty ConversionMultiplyProperty = new EntityProperty(437, "ConversionMultiply", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Definition for the export postadd property
        /// </summary>
        public static readonly EntityProperty ConversionPostAddProperty = new EntityProperty(438, "ConversionPostAdd", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Definition for the export multiply property
        /// </summary>
        public static readonly EntityProperty DepthMultiplyProperty = new EntityProperty(440, "DepthMultiply", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        /// <summary>
        /// Definition for the export postadd property
        /// </summary>
        public static readonly EntityProperty DepthPostAddProperty = new EntityProperty(441, "DepthPostAdd", SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);
        #endregion

        #region Methods
        /// <summary>
        /// Method called to init the object before using
        /// </summary>
        public override void BuildDefaultGauge()
        {
            // now do initialization program
            base.BuildDefaultGauge();

            this.DisplayName = "Map Widget";

            // The label set is created before VerifyLanguages so that every configured language
            // gets an entry.
            this.ScalingLabelText = new StringInstanceSet();

            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(this.ScalingLabelText);

            this.FontHeight = 12;
            this.ClearanceLeft = 10;
            this.ClearanceRight = 10;
            this.ClearanceTop = 10;
            this.ClearanceBottom = 10;

            this.ScalingLineWidth = 1;
            this.CompassX = 10;
            this.CompassY = 10;

            this.ScalingWidth = 50;
            this.ScalingHeight = 20;
            this.ScalingX = 30;
            this.ScalingY = 30;
            this.Decimals = 1;

            // The default font group GUID is stored, and AddFonts resolves it later through
            // FontGroups.FindByKey.
            this.FontGroup = ConfigurationService.CurrentConfiguration.CultureConfiguration.DefaultFontGroup.GuidAsString;

            this.PanningLineLength = 30;
            this.PanningLineWidth = 4;
            this.PanningOutlineWidth = 8;
            this.PanningLineColor = Color.Black;
            this.PanningOutlineColor = Color.White;

            // These abbreviations are not GUIDs, yet SerializationStarted matches the IDs against
            // unit GUIDs. Until a unit is picked from the drop-down, that lookup finds no unit.
            this.DepthUnitID = "m";
            this.ScalingUnitID = "nm";

            this.NavigationSymbolBorderColor = Color.White;
            this.NavigationSymbolColor = Color.Green;
            this.NavigiationSymbolWidth = 30;
            this.NavigiationSymbolHeight = 30;
            this.NavigationSymbolIndentation = 10;
            this.NavigationSymbolBorderSize = 2;
        }

        /// <summary>
        /// Constructor for base class.  Sets default values for the base application
        /// </summary>
        public MapWidget()
            : base()
        {
            // These are set in the constructor, so they apply even when BuildDefaultGauge is not
            // called.
            this.SupportsTouch = true;
            this.ApplicationType = "Maps";
        }

        /// <summary>
        /// Method called to add fonts from the widget to the font list
        /// </summary>
        /// <param name="fonts">List of fonts to add widget data to </param>
        public override void AddFonts(FontsList fonts)
        {
            Arg.ValidateNotNull("fonts", fonts);

            // Get current strings
            var original = new Dictionary<string, string>();

            // Get a string version for the current value
            CultureConfiguration.GetStrings(this.ScalingLabelText, original);

            // Add on the additional indictors
            foreach (Language lang in ConfigurationService.CurrentConfiguration.CultureConfiguration.Languages)
            {
                // Digits and the decimal point are appended for every language so the font holds
                // the glyphs needed for the scale value. Because the string is never blank,
                // original always ends up with one entry per language.
                string s = @"0123456789.";

                if (string.IsNullOrEmpty(s.Trim()) == false)
                {
                    if (original.ContainsKey(lang.Name))
                    {
                        original[lang.Name] += s;
                    }
                    else
                    {
                        original[lang.Name] = s;
                    }
                }
            }

            // Add the stuff if there is anything to add
            if (original.Count > 0)
            {
                // FindByKey's result is cast with "as", so a FontGroup GUID that does not resolve
                // to a FontGroup passes null to fonts.Add.
                fonts.Add(ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(this.FontGroup) as FontGroup, this.FontHeight, false, original);
            }
        }

        /// <summary>
        /// Prepares the item for export by making sure there are no links to GUIDs outside of this gauge
        /// </summary>
        /// <param name="package">Package the item is place into</param>
        /// <param name="validationitems">Initial ValidationItems list</param>
        /// <exception cref="ArgumentNullException">Thrown if the package is null</exception>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            Arg.ValidateNotNull("package", package);
            base.PrepareForExport(package, validationitems);

            package.ImageItems.Add(new ExportImageInfo(this.ImageInstance));
            package.ImageItems.Add(new ExportImageInfo(this.LoadingImageInstance));
        }

        /// <summary>
        /// Imports the object and builds all of the instances as defined by the export pkg
        /// </summary>
        /// <param name="package">Export package holding everything needed to import</param>
        /// <param name="exportItem">Specific item being imported</param>
        /// <param name="reprocessItems">
        /// Items that need to be reprocessed after the current item is completed.  Some fonts require that they
        /// are imported before others.
        /// </param>
        /// <param name="nameShifts">images names that may have shifted during import</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            // The images are reloaded from the package after the base import, so the GUIDs
            // imported by the base call are available here.
            ImageWidgetBase.LoadImage(package, this, ImageProperty);
            ImageWidgetBase.LoadImage(package, this, LoadingImageProperty);
        }

        /// <summary>
        /// Prepares a property to be added, called when building property list
        /// </summary>
        /// <param name="info">Editable property item to adjust props</param>
        /// <exception cref="ArgumentNullException">Thrown if info is null</exception>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            Arg.ValidateNotNull("info", info);

            // The image GUID properties are hidden here. They are edited through the ImageInstance
            // entries added in GetEditableProperties instead.
            if (info.PropertyName == ImageProperty.PropertyName)
            {
                // This is handled by the property group
                return false;
            }
            else if (info.PropertyName == LoadingImageProperty.PropertyName)
            {
                // This is handled by the property group
                return false;
            }
            else if (info.PropertyGroup == "Navigation Symbol")
            {
                // Navigation symbol properties are kept out of the generic property list.
                return false;
            }
            else if (info.PropertyName == MapWidget.ConversionMultiplyProperty.PropertyName ||
                    info.PropertyName == MapWidget.ConversionPostAddProperty.PropertyName ||
                    info.PropertyName == MapWidget.DepthPostAddProperty.PropertyName ||
                    info.PropertyName == MapWidget.DepthMultiplyProperty.PropertyName)
            {
                // The conversion factors are derived when serializing, so they are never shown for
                // editing.
                return false;
            }
            else if (info.PropertyName == MapWidget.ScalingUnitIDProperty.PropertyName)
            {
                ConfigListItemCollection list = new ConfigListItemCollection();

                // Build a list of items
                foreach (Unit unit in ConfigurationService.CurrentConfiguration.CultureConfiguration.Units)
                {
                    // The scaling drop-down lists the "nm" unit itself plus every unit that has a
                    // conversion to "nm". The stored value is the unit GUID and the abbreviation
                    // is what is displayed.
                    if (unit.UnitAbbr == "nm")
                    {
                        list.Add(unit.UnitAbbr, unit.GuidAsString);
                    }

                    foreach (UnitConversion conv in unit.Conversions)
                    {
                        if (conv.ToUnit != null && conv.ToUnit.UnitAbbr == "nm")
                        {
                            // If a unit has more than one conversion to "nm", it is added once for
                            // each of them.
                            list.Add(unit.UnitAbbr, unit.GuidAsString);
                        }
                    }
                }

                info.Hyperlink = true;

                info.UpdateDropDownValues(list);
            }
            else if (info.PropertyName == MapWidget.DepthUnitIDProperty.PropertyName)
            {
                ConfigListItemCollection list = new ConfigListItemCollection();

                // Build a list of items
                foreach (Unit unit in ConfigurationService.CurrentConfiguration.CultureConfiguration.Units)
                {
                    // The depth drop-down uses the same rule as scaling, with "m" as the base
                    // unit.
                    if (unit.UnitAbbr == "m")
                    {
                        list.Add(unit.UnitAbbr, unit.GuidAsString);
                    }

                    foreach (UnitConversion conv in unit.Conversions)
                    {
                        if (conv.ToUnit != null && conv.ToUnit.UnitAbbr == "m")
                        {
                            list.Add(unit.UnitAbbr, unit.GuidAsString);
                        }
                    }
                }

                info.Hyperlink = true;

                info.UpdateDropDownValues(list);
            }

            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Gets all of the editable properties of an object
        /// </summary>
        /// <returns>List of editable properties for object</returns>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            List<PropertyEditInfo> list = base.GetEditableProperties();

            // PropertyName must match the ImageInstance property name, because editing goes
            // through that property's setter.
            list.Add(new PropertyEditInfo()
            {
                PropertyName = "ImageInstance",
                PropertyLabel = "Compass Image",
                PropertyGroup = "Map Data",
                PropertyType = typeof(ImageInstance),
                HelpText = "The image to display to represent the compass rose"
            });

            list.Add(new PropertyEditInfo()
            {
                PropertyName = "LoadingImageInstance",
                PropertyLabel = "Loading Image",
                PropertyGroup = "Map Data",
                PropertyType = typeof(ImageInstance),
                HelpText = "Image to spin when the maps is loading or busy."
            });

            return list;
        }

        /// <summary>
        /// Called to generate the drawing primitives for the object
        /// </summary>
        /// <param name="modes">Generation modes ot use for drawing</param>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // On M2 hardware a single tokenized primitive of the widget's full size is drawn with
            // a fixed map image. The mode passed in is replaced by Generator.
            if (ConfigurationService.CurrentConfiguration.HardwareDefinition is HardwareDefinitions.M2HardwareDefinitionBase)
            {
                TokenizedDrawingPrimitive primitive = new TokenizedDrawingPrimitive();

                modes = DrawingMode.Generator;
                primitive.DrawingMode = modes;
                primitive.Height = this.Height;
                primitive.Width = this.Width;
                primitive.ImageToDraw = Resources.MapImage;

                this.Primitives.Add(primitive);
            }
            else
            {
                // On other hardware the base primitives are built first and then every app
                // primitive's image is swapped for the zoom graphic.
                base.OnGenerateDrawingPrimitives(modes, currentFrame);

                // replace the image
                foreach (ScreenPrimitive primitive in this.Primitives)
                {
                    if (primitive is AppDrawingPrimitive)
                    {
                        (primitive as AppDrawingPrimitive).ImageToDraw = Resources.zoom5;
                    }
                }
            }
        }

        /// <summary>
        /// A method called to provide an opportunity for the property to prepare before serialization starts
        /// </summary>
        /// <param name="serializer">Serializer being used</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            // A null serializer returns before the base class runs, so nothing is prepared at all.
            if (serializer == null)
            {
                return;
            }

            // The base preparation runs before the conversion factors are written.
            base.SerializationStarted(serializer);
            // The conversion factors are only recomputed for the two formats those properties
            // serialize under, the large and small device formats. They are derived from the unit IDs
            // at save time rather than edited directly.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                // Clear them out
                this.ConversionMultiply = 0.0F;
                this.ConversionPostAdd = 0.0F;

                

                // Looks up the abbreviation of the unit whose GUID matches ScalingUnitID. If no
                // unit matches, fromUnit is null and the conversion lookup below gets a null
                // source unit.
                string fromUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(item => item.GuidAsString == this.ScalingUnitID).Select(item => item.UnitAbbr).FirstOrDefault();
                UnitConversion uc;


                // The conversion is requested from "nm" to the chosen unit, the same base unit the
                // scaling drop-down filters on. When the lookup returns null, the else branch
                // falls back to the identity conversion.
                uc = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion("nm", fromUnit);

                if (uc != null)
                {
                    // The multiplier here is taken from Multiplier and the post add from
                    // PostAdd. The depth branch below takes its post add from PreMultipliedAdd
                    // instead, so the two post adds are not filled the same way.
                    this.ConversionPostAdd = uc.PostAdd;
                    this.ConversionMultiply = uc.Multiplier;
                }
                else
                {
                    // With no conversion found, values pass through unchanged: value * 1 + 0.
                    this.ConversionPostAdd = 0.0F;
                    this.ConversionMultiply = 1.0F;
                }

                // Get the depth
                fromUnit = ConfigurationService.CurrentConfiguration.CultureConfiguration.Units.Where(item => item.GuidAsString == this.DepthUnitID).Select(item => item.UnitAbbr).FirstOrDefault();
                uc = ConfigurationService.CurrentConfiguration.CultureConfiguration.GetUnitConversion("m", fromUnit);

                if (uc != null)
                {
                    // Depth stores PreMultipliedAdd as its post add and Multiplier as its
                    // multiply, unlike the scaling pair above.
                    this.DepthPostAdd = uc.PreMultipliedAdd;
                    this.DepthMultiply = uc.Multiplier;
                }
                else
                {
                    // With no depth conversion found, depth values pass through unchanged: 1 for
                    // the multiply and 0 for the post add.
                    this.DepthPostAdd = 0.0F;
                    this.DepthMultiply = 1.0F;
                }
            }
        }
        #endregion
    }
}
