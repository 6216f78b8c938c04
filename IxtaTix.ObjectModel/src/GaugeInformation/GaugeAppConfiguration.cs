/*
 * Root entity of the gauge application, deserialized from GaugeApp.xml inside a configuration
 * package. It holds the page-view configuration and the screen application info. ScreenObjectList
 * walks layers, pages, containers and list widgets recursively to build a cached list of objects
 * usable in programming. Validation covers pages, then positioned objects, then the two
 * sub-configurations. Before any serialization other than the config tool format, drawing
 * primitives are regenerated for every screen container. Saving, SuspendXML and the object-list
 * cache are static, so they are shared by all instances.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using System.Linq;
using System;
using System.IO;
using System.Xml;
using System.Threading;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// The gauge application configuration package
    /// </summary>
    public class GaugeAppConfiguration : EntityBase
    {
        /// <summary>
        /// Path inside the configuration package that ConstructGaugeConfiguration reads.
        /// </summary>
        public const string GaugePath = "GaugeAppConfiguration/GaugeApp.xml";

        /// <summary>
        /// Name of the default screen application
        /// </summary>
        public const string ScreenAppName = "Screen";

        /// <summary>
        /// Root for windows fonts
        /// </summary>
        internal const string WindowsFontPath = @"c:\windows\fonts\{0}";

        /// <summary>
        /// Root for PV750 Fonts
        /// </summary>
        public const string FontPV750Path = @"./fonts/{0}";

        private static bool _saving = false;

        /// <summary>
        /// Process-wide flag; ConstructGaugeConfiguration clears it after loading.
        /// </summary>
        private static bool _suspendXML = false;
        /// <summary>
        /// Static cache, so every instance shares one object list; CachedObject.IsCacheValid
        /// decides when it is rebuilt.
        /// </summary>
        private static CachedObject screenObjectList = new CachedObject(null);

        public readonly static EntityClass GaugeAppConfigurationClass = new EntityClass("GaugeAppConfiguration");
        public readonly static EntityProperty PageViewConfigurationProperty = new EntityProperty(302, "PageViewConfiguration");
        public readonly static EntityProperty ScreenApplicationInformationProperty = new EntityProperty(303, "ScreenApplicationInfo");

        public PageViewConfiguration PageViewConfiguration
        {
            get { return GetValue<PageViewConfiguration>(PageViewConfigurationProperty); }
            set { SetValue(PageViewConfigurationProperty, value, false); }
        }

        public ScreenApplicationInformation ScreenApplicationInfo
        {
            get {return GetValue<ScreenApplicationInformation>(ScreenApplicationInformationProperty); }
            set { SetValue(ScreenApplicationInformationProperty, value, false); }
        }

        public static bool Saving
        {
            get { return _saving; }
            set { _saving = value; }
        }

        public static bool SuspendXML
        {
            get { return _suspendXML; }
            set { _suspendXML = value; }
        }

        public ConfigurationRoot ParentConfiguration { get; private set; }

        /// <summary>
        /// Gets the list of configurable items that can have a pop-up occur on them.
        /// </summary>
        /// <returns>A list of configurable items that can have a pop-up occur on them.</returns>
        public ConfigListItemCollection ScreenObjectList
        {
            get
            {
                if (screenObjectList.IsCacheValid())
                    return screenObjectList.Target as ConfigListItemCollection;

                ConfigListItemCollection children = new ConfigListItemCollection();

                foreach (Layer layer in this.PageViewConfiguration.Layers)
                {
                    // Layers marked to be ignored in binary formats contribute no entries.
                    if (!layer.IgnoreInBinaryFormats)
                    {
                        foreach (Page page in layer.Pages)
                        {
                            GatherChildren(children, page, null);
                        }
                    }
                }

                screenObjectList = new CachedObject(children);
                return children;
            }
        }

        private static void GatherChildren(ConfigListItemCollection children, ScreenObject page, ConfigListItem pageItem)
        {
            // A page starts a new label prefix. " Page" is appended unless the name already
            // contains "Page", and "_Page" is appended to the identifier.
            if (page is Page)
                pageItem = new ConfigListItem(page.DisplayName + (page.DisplayName.Contains("Page") ? string.Empty : " Page"), page.NameIdentifier + "_Page", page.GuidAsString, page.ObjectId) { Tag = page };
            else if (pageItem != null)
            {
                // Containers and list widgets extend the parent's label with a dot, for example
                // "Main Page.Gauges Container". Other objects keep the parent's item.
                if (page is ContainerWidget)
                    pageItem = new ConfigListItem(pageItem.DisplayValue + "." + page.DisplayName + (page.DisplayName.Contains("Container") ? string.Empty : " Container"), page.NameIdentifier, page.GuidAsString, page.ObjectId) { Tag = page };
                else if (page is ListWidget)
                    pageItem = new ConfigListItem(pageItem.DisplayValue + "." + page.DisplayName, page.NameIdentifier, page.GuidAsString, page.ObjectId) { Tag = page };
            }

            // An object is listed only when it is included in programming, but its children are
            // still visited below.
            if ((page is Page && ((Page)page).IncludeInProgramming) ||
                 (page is ContainerWidget && ((ContainerWidget)page).IncludeInProgramming) ||
                 (page is ListWidget && ((ListWidget)page).IncludeInProgramming))
            {
                children.Add(pageItem);
                pageItem.Tag = page;
            }

            // A bound list widget stops the walk; an unbound one continues into its selected
            // container widget.
            if (page is ListWidget)
            {
                if (((ListWidget)page).UnboundMode)
                    page = ((ListWidget)page).SelectedContainerWidget;
                else
                    return;
            }

            // Containers and list widgets pass the filter even when excluded themselves, so
            // programmable objects nested inside them are still reached.
            foreach (PositionedObject obj in ((IScreenObjectContainer)page).Children.Where(x => x.IncludeInProgramming || x is ContainerWidget || x is ListWidget))
            {
                if (obj is IScreenObjectContainer)
                {
                    GatherChildren(children, obj, pageItem);
                }
                else
                {
                    // Leaf items are labelled with their parent's path, as in "Main Page.Speed".
                    ConfigListItem item = new ConfigListItem(string.Format("{0}.{1}", pageItem.DisplayValue, obj.DisplayName), obj.NameIdentifier, obj.GuidAsString, obj.ObjectId) { Tag = obj };
                    children.Add(item);
                }
            }
        }

        public GaugeAppConfiguration()
        {
        }

        /// <summary>
        /// Constructs the gauge configuration
        /// </summary>
        /// <param name="package">The package to deserailize from</param>
        /// <param name="upgradeReportItems">Items to put into the upgrade report</param>
        /// <returns>The constructed gauge configuration package</returns>
        internal static GaugeAppConfiguration ConstructGaugeConfiguration(ConfigurationPackage package, ValidationItemCollection upgradeReportItems)
        {
            GaugeAppConfiguration gaugeConfiguration = null;

            // Now load the cha app subsystem
            using (MemoryStream dictStream = new MemoryStream(ConfigurationLoader.RetrieveFileData(GaugePath, package)))
            {
                // Problems found while upgrading an older file are collected in upgradeReportItems
                // during deserialization.
                EntityDataSerializer chaSerializer = new EntityDataSerializer(SerializerFormats.ConfigToolFormat, upgradeReportItems);
                gaugeConfiguration = chaSerializer.DeserializeEntity<GaugeAppConfiguration>(dictStream);

                // Used for ScreenDesigner only.  ScreenDesigner RelatableApp interface should
                // not have this infomation.  This app is only used in ScreenManager so this should
                // be safe for now.
                gaugeConfiguration.ParentConfiguration = ConfigurationService.CurrentConfiguration;
            }

            // Loading always ends with XML suspension turned off.
            SuspendXML = false;

            return gaugeConfiguration;
        }

        /// <summary>
        /// Derived objects override this so they can validate themselves
        /// </summary>
        /// <param name="validationItems">list of items to add errors to, if relevant</param>
        protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource cancellationTokenSource = null)
        {
            // Validation order is pages first, then every positioned object, then the page-view
            // configuration and the screen application info.
            foreach (Page page in this.GatherEntities<Page>(true, false))
            {
                page.Validate(validationItems, null);
            }

            foreach (PositionedObject obj in this.GatherEntities<PositionedObject>(true, false))
            {
                obj.Validate(validationItems, null);
            }

            this.PageViewConfiguration.Validate(validationItems, null);
            this.ScreenApplicationInfo.Validate(validationItems, null);
        }

        /// <summary>
        /// Prepares for serialization
        /// </summary>
        /// <param name="entityDataSerializer">Serialization Context</param>
        public override void PrepareForSerialization(EntityDataSerializer entityDataSerializer, CancellationTokenSource cancellationTokenSource)
        {
            // The config tool XML format does not get primitives; every other format gets them
            // regenerated from current state.
            if (entityDataSerializer.Format != SerializerFormats.ConfigToolFormat)
            {
                List<EntityBase> screens =ConfigurationService.CurrentConfiguration.GatherEntities(typeof(IScreenObjectContainer), true, false);
                DrawingMode mode = DrawingMode.Day | DrawingMode.Night;

                // Platforms with the large device format get day-mode primitives only, matching the
                // editor hiding night properties there.
                if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
                    mode = DrawingMode.Day;

                foreach (ScreenObject screen in screens.Cast<ScreenObject>())
                {
                    // Cancellation is checked between screens and surfaces as an
                    // OperationCanceledException that carries the token.
                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        throw new OperationCanceledException(cancellationTokenSource.Token);
                    }

                    // Every screen container is drawn with frame -1.
                    screen.GenerateDrawingPrimitives(mode, -1);
                }
            }
        }
    }
}
