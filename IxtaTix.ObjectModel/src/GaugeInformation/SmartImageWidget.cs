/*
 * Defines an image widget that holds a list of ImageWidgetData entries, each pairing a selector ID
 * with a day and a night image, and a selector variable whose value picks the entry.
 * GetCurrentSelector resolves that variable's simulated value to an entry, falling back to the
 * first entry. On serialization the config tool format stores the full entry list, while the large
 * device format gets the selector IDs packed into bytes, filled just before writing and cleared
 * afterwards. Drawing, image listing, export and import all walk every entry and handle both of
 * its images. Validation requires a mapped selector variable and at least one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Xml.Linq;
using System.Drawing;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    [ProgrammingEnabled(AxisMode.NotApplicable, SmartObjectType.WidgetSelector)]
    [ObjectTypeDecoration(ObjectDisplayName = "Image Widget", IconProvider = typeof(Resources), IconPropertyName = nameof(Resources.pictureSmart), IsHidden = false)]
    public class SmartImageWidget : ImageWidgetBase, IListBinding, ISmartObject, IEntity
    {
        /// <summary>
        /// Entity class keyed by the type name; the static constructor attaches this widget's
        /// property serialization filters to it.
        /// </summary>
        public static readonly EntityClass SmartTextWidgetClass = new EntityClass(nameof(SmartImageWidget));  

        //Smart Widget related properties
        public static readonly VariableMappingProperty WidgetSelectorProperty = new VariableMappingProperty(402, nameof(WidgetSelector));
        /// <summary>
        /// Serialized only in ConfigToolFormat; device formats receive the selector IDs through
        /// GaugeDataValuesPackedProperty instead.
        /// </summary>
        public static readonly EntityProperty GaugeDataValuesProperty = new EntityProperty(500, "GaugeDataValues", "Smart Data Items", "Advanced Features") { SerializationType = SerializerFormats.ConfigToolFormat, DisplayOrdinal = 0, HelpText = "Allows you to specify more than one data variable to show in the gauge." };
        /// <summary>
        /// Serialized for both device formats, but SerializationStarted fills it only for
        /// LargeDeviceFormat.
        /// </summary>
        public static readonly EntityProperty GaugeDataValuesPackedProperty = new EntityProperty(501, nameof(GaugeDataValuesPacked), SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat);

        public static readonly EntityProperty ListBindingProperty = new EntityProperty(502, nameof(ListBinding)) { IsAdvanced = true, DisplayOrdinal = 1, Label = "List Binding", Group = "Advanced Features", HelpText = "Bind this control to a list item.", SerializationType = SerializerFormats.LargeDeviceFormat };

        /// <summary>
        /// Returns -1 when no entry can be resolved, either because the selector variable is not
        /// found or because the list is empty.
        /// </summary>
        public int CurrentSelectorID
        {
            get
            {
                ImageWidgetData ds = GetCurrentSelector();
                if (ds == null)
                    return -1;
                return ds.SelectorID;
            }
        }

        #region IListBinding Members

        /// <summary>
        /// List binding is reported as numeric only; string binding is declined.
        /// </summary>
        bool IListBinding.SupportsNumericBinding
        {
            get { return true; }
        }

        bool IListBinding.SupportsStringBinding
        {
            get { return false; }
        }

        #endregion IListBinding Members

        #region Static Constructor
        static SmartImageWidget()
        {
            // Day and night image properties of the base widget are only serialized for the
            // ConfigToolFormat (XML), because the per-selector images in GaugeDataValues replace them.
            SmartTextWidgetClass.AddPropertyFilterProperty(NightImageProperty, SerializerFormats.ConfigToolFormat);
            SmartTextWidgetClass.AddPropertyFilterProperty(DayImageProperty, SerializerFormats.ConfigToolFormat);
        }
        #endregion Static Constructor

        #region Properties
        public ListBinding ListBinding
        {
            get { return GetValue<ListBinding>(ListBindingProperty); }
            set { SetValue(ListBindingProperty, value); }
        }
        /// <summary>
        /// The getter always returns true whatever was set; the setter still forwards to the base.
        /// OnAddEditableProperty also hides this property from the editor.
        /// </summary>
        public override bool IncludeInProgramming { get => true; set { base.IncludeInProgramming = value; } }

        public EntityCollection<ImageWidgetData> GaugeDataValues
        {
            get { return GetValue<EntityCollection<ImageWidgetData>>(GaugeDataValuesProperty); }
            set { SetValue(GaugeDataValuesProperty, value); }
        }

        public byte[] GaugeDataValuesPacked
        {
            get { return GetValue<byte[]>(GaugeDataValuesPackedProperty); }
            set { SetValue(GaugeDataValuesPackedProperty, value); }
        }

        /// <summary>
        /// Reading can write: a missing mapping is created and stored. When DisplayName is set, the
        /// defaults are refreshed on every read. For example, "Main Pump" gives
        /// "ImageSelector.MainPump" before Script.CreateIdentifier runs.
        /// </summary>
        public VariableMappingEntityBaseSingle WidgetSelector
        {
            get
            {
                VariableMappingEntityBaseSingle dt = GetValue<VariableMappingEntityBaseSingle>(WidgetSelectorProperty);
                if (dt == null)
                {
                    dt = new VariableMappingEntityBaseSingle();
                    WidgetSelector = dt;
                }

                if (DisplayName != null)
                {
                    dt.DefaultGroupName = "SmartImage";
                    dt.DefaultVariableName = Script.CreateIdentifier("ImageSelector." + DisplayName.Replace(" ", ""));
                    dt.DefaultPersisted = true;
                }
                return dt;
            }
            set
            {
                SetValue(WidgetSelectorProperty, value);
            }
        }

        public override Image Icon => Resources.pictureSmart;

        public override string TypeDescription => "Smart Image Widget";
        #endregion Properties

        #region Constructor

        /// <summary>
        /// After loading, DefaultInitiallyInvalid is forced back to false regardless of what was
        /// stored.
        /// </summary>
        public override void DeserializationComplete(EntityDataSerializer entityDataSerializer, XElement element)
        {
            base.DeserializationComplete(entityDataSerializer, element);
            WidgetSelector.DefaultInitiallyInvalid = false;
        }

        /// <summary>
        /// Starts with a selector mapping and an empty entry list, so later loops and lookups on a
        /// new widget do not meet null.
        /// </summary>
        public SmartImageWidget()
        {
            WidgetSelector = new VariableMappingEntityBaseSingle() { DefaultInitiallyInvalid = false };
            GaugeDataValues = new EntityCollection<ImageWidgetData>();
        }
        #endregion Constructor

        #region Public Methods

        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();

            // add a default gauge display name...            
            DisplayName = "Smart Image Widget";
            WidgetSelector.DefaultInitiallyInvalid = false;
        }

        /// <summary>
        /// Adds two images per entry to the base list. For example, three entries add six images,
        /// day then night for each.
        /// </summary>
        public override List<ImageInstance> Images
        {
            get
            {
                var list = base.Images;
                foreach (ImageWidgetData data in GaugeDataValues)
                {
                    list.Add(data.DayImageInstance);
                    list.Add(data.NightImageInstance);
                }
                return list;
            }
        }

        /// <summary>
        /// Drops every editable property whose name contains "ImageInstance".
        /// </summary>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            var list = base.GetEditableProperties();
            // The ToArray snapshot lets items be removed from the list while looping.
            foreach (var item in list.ToArray())
            {
                if (item.PropertyName.Contains("ImageInstance"))
                    list.Remove(item);
            }
            return list;
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            // Only the large device format packs the selector IDs, one byte each, in
            // GaugeDataValues order; IDs above 255 or below 0 wrap when cast to byte.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat)
            {
                // For example, entries with IDs 1, 5 and 300 pack to bytes 1, 5 and 44.
                List<byte> bytes = new List<byte>();
                foreach (ImageWidgetData data in GaugeDataValues)
                    bytes.Add((byte)data.SelectorID);
                GaugeDataValuesPacked = bytes.ToArray();
            }
        }

        public override void SerializationCompleted(EntityDataSerializer entityDataSerializer)
        {
            base.SerializationCompleted(entityDataSerializer);

            // The packed bytes are cleared after every format except the ConfigToolFormat, so they
            // do not linger on the model between exports.
            if (entityDataSerializer.Format == SerializerFormats.ConfigToolFormat)
                return;
            GaugeDataValuesPacked = null;
        }

        /// <summary>
        /// Emits one ImagePrimitive for every entry, not just the current one. Each primitive
        /// carries its SelectorID and the day or night image that ScreenObject.GetImage picks for
        /// the drawing mode.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            foreach (ImageWidgetData data in GaugeDataValues)
            {
                ImagePrimitive ip = new ImagePrimitive() { DrawingMode = modes, SelectorID = data.SelectorID, ImageValueInstance = ScreenObject.GetImage(modes, data.DayImageInstance, data.NightImageInstance) };
                // && binds tighter than ||, so an entry is drawn when its image is not empty, or
                // whenever the parent is not a ContainerWidget, even if the image is empty.
                if (ip.ImageValueInstance != ImageInstance.Empty && ip != null || !(Parent is ContainerWidget))
                {
                    // For example, with a Width of 200 and an image 100 wide, XScale is 2. Width
                    // and Height below keep the image's own size, and the scale is carried
                    // separately.
                    if (StretchImage)
                    {
                        ip.XScale = (float)Width / (float)ip.ImageValueInstance.Width;
                        ip.YScale = (float)Height / (float)ip.ImageValueInstance.Height;
                    }
                    else
                    {
                        ip.XScale = 1;
                        ip.YScale = 1;
                    }
                    ip.Width = ip.ImageValueInstance.Width;
                    ip.Height = ip.ImageValueInstance.Height;
                    Primitives.Add(ip);
                }
            }
        }
        #endregion

        /// <summary>
        /// Reads the variable's dynamic value while DataSimulator.SimulationStarted, otherwise its
        /// static value, and casts it to Int32. It then picks the first entry with that SelectorID.
        /// For example, with entries 2 and 4 and a value of 7, no ID matches and entry 2 is
        /// returned as the first. It returns null when the variable is not found or the list is
        /// empty.
        /// </summary>
        private ImageWidgetData GetCurrentSelector()
        {
            Variable v = Variable.FindVariable(WidgetSelector.MappedVariable);
            if (v != null)
            {
                ImageWidgetData dataImages = this.GaugeDataValues.FirstOrDefault(x => x.SelectorID == ((DataSimulator.SimulationStarted) ? (Int32)v.DynamicSimulationCurrentValue : (Int32)v.StaticSimulationCurrentValue));
                if (dataImages == null && GaugeDataValues.Count > 0)
                {
                    return GaugeDataValues[0];
                }
                return dataImages;
            }

            return null;
        }

        /// <summary>
        /// Keeps the packed bytes, the selector mapping and IncludeInProgramming out of the
        /// property editor, and rejects a null info.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null)
                return false;
            if (info.PropertyName == GaugeDataValuesPackedProperty.PropertyName)
                return false;
            if (info.PropertyName == WidgetSelectorProperty.PropertyName)
                return false;
            if (info.PropertyName == IncludeInProgrammingProperty.PropertyName)
                return false;
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// With a null collection nothing is checked. The base is called without the cancellation
        /// token.
        /// </summary>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            if (validationItems == null)
                return;
            base.OnValidate(validationItems);

            // An empty MappedVariable is an error.
            if (WidgetSelector == null || String.IsNullOrEmpty(WidgetSelector.MappedVariable))
                validationItems.Add(new ValidationError("Selector variable is missing for " + DisplayName, "Smart Image Gauge", ErrorLevel.Error, this));

            // Having no entries is also an error.
            if (GaugeDataValues.Count <= 0)
                validationItems.Add(new ValidationError("No selectors defined for " + DisplayName, DisplayName, ErrorLevel.Error, this));
        }

        /// <summary>
        /// The selector mapping is a separate entity, so it is deleted explicitly after the base
        /// deletion.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            ((IEntity)WidgetSelector).Delete();
        }


        /// <summary>
        /// A null package skips everything, including the base export. Otherwise both images of
        /// every entry are added to the package.
        /// </summary>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            if (package == null)
                return;

            base.PrepareForExport(package, validationitems);

            foreach (ImageWidgetData data in GaugeDataValues)
            {
                package.ImageItems.Add(new ExportImageInfo(data.DayImageInstance));
                package.ImageItems.Add(new ExportImageInfo(data.NightImageInstance));
            }
        }

        /// <summary>
        /// After the base import, each entry's day and night images are reloaded from the package
        /// through its own image properties.
        /// </summary>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);

            foreach (ImageWidgetData data in GaugeDataValues)
            {
                LoadImage(package, data, ImageWidgetData.DayImageProperty);
                LoadImage(package, data, ImageWidgetData.NightImageProperty);
            }
        }
    }
}
