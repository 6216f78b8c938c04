/*
 * Describes a named template for drawing one menu item. It holds a container of screen widgets and
 * a list of bindings that tie a widget, identified by its GUID string, to a menu binding type,
 * plus three event mappings that override next, previous and select. CreateDefaultMenuItem fills
 * the container with a background, a text widget and an icon and binds the text and icon. Export
 * adds every image of the container's direct children to the package. Import attaches the style to
 * the MenuData of the application named "Menu" and reloads day and night images for image widgets.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.GaugeInformation.RenderingEngine;
using System.Drawing;
using Drawing = System.Drawing;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class MenuStyle : EntityBase, IHasName, ICacheable
	{
		#region Entity Methods
		public static readonly EntityClass MenuStyleClass = new EntityClass("MenuStyle");
	    public static readonly EntityProperty NameProperty = new EntityProperty(101, "Name");
	    public static readonly EntityProperty ContainerWidgetProperty = new EntityProperty(102, "Container");
	    public static readonly EntityProperty MenuStyleBindingsProperty = new EntityProperty(103, "MenuStyleBindings");

        #endregion

        #region Variables

        public static readonly EventMappingProperty OverrideNextProperty = new EventMappingProperty(104, "OverrideNext");
        public static readonly EventMappingProperty OverridePreviousProperty = new EventMappingProperty(105, "OverridePrevious");
        public static readonly EventMappingProperty OverrideSelectProperty = new EventMappingProperty(106, "OverrideSelect");

        /// <summary>
        /// Walks up the Parent chain and returns the first MenuData ancestor, or null if the root
        /// is reached without finding one.
        /// </summary>
        public MenuData MenuData
        {
            get
            {
                for (EntityBase entityBase = this.Parent; entityBase != null; entityBase = entityBase.Parent)
                {
                    if (entityBase is MenuData)
                        return entityBase as MenuData;
                }
                return null;
            }
        }

        public EventMappingEntitySingle OverrideNext
        {
            get { return GetValue<EventMappingEntitySingle>(OverrideNextProperty); }
            set { SetValue(OverrideNextProperty, value); }
        }

        public EventMappingEntitySingle OverridePrevious
        {
            get { return GetValue<EventMappingEntitySingle>(OverridePreviousProperty); }
            set { SetValue(OverridePreviousProperty, value); }
        }
        public EventMappingEntitySingle OverrideSelect
        {
            get { return GetValue<EventMappingEntitySingle>(OverrideSelectProperty); }
            set { SetValue(OverrideSelectProperty, value); }
        }

        /// <summary>
        /// Each collection and event mapping gets an instance at construction, so these getters
        /// return an object and not null for a new style.
        /// </summary>
        public MenuStyle()
	    {
	        MenuStyleBindings = new EntityCollection<MenuStyleDataBinding>();
            
            OverrideSelect = new EventMappingEntitySingle();
            OverridePrevious = new EventMappingEntitySingle();
            OverrideNext = new EventMappingEntitySingle();
        }
        #endregion
        #region Properties
        public ContainerWidget Container
	    {
	        get { return GetValue<ContainerWidget>(ContainerWidgetProperty); }
	        set { SetValue(ContainerWidgetProperty, value); }
	    }
	    public string Name
	    {
	        get { return GetValue<string>(NameProperty); }
	        set { SetValue(NameProperty, value); }
	    }
	    public EntityCollection<MenuStyleDataBinding> MenuStyleBindings
	    {
	        get { return GetValue<EntityCollection<MenuStyleDataBinding>>(MenuStyleBindingsProperty); }
	        set { SetValue(MenuStyleBindingsProperty, value); }
	    }
        #endregion
        #region Public Methods
        /// <summary>
        /// Renders the container in day mode through the drawing services and returns the resulting
        /// image.
        /// </summary>
        public Image GetScreenImage()
        {
            var renderingEngine = new DrawingEngine.DrawingServices(DrawingEngine.DrawingServices.Builders as DrawingEngine.IDrawingEngine){DrawingMode = DrawingMode.Day};
            
            return renderingEngine.GetScreenImage(Container);

        }

        internal void GetStrings(StringsList strings)
        {
        }

        internal void GetImages(ImagesList images)
		{
		}
        public void CreateDefaultMenuItem()
        {
            // The container is fixed at 300 by 50; the child sizes below are derived from these
            // numbers.
            Container = new ContainerWidget() { Width = 300, Height = 50, DisplayName = "Menu Style Container" };

            var background = new RectangleWidget();
            background.BuildDefaultGauge();
            background.FillColorBegin = Color.White;
            background.PenColor = Color.Black;
            background.DisplayName = "MenuBackGround";
            background.X = 3;
            background.Y = 4;
            background.PenWidth = 1;
            // The background gets a 3 margin left and right and 4 top and 1 bottom: width 300 -
            // 3*2 = 294, height 50 - 4 - 1 = 45.
            background.Width = Container.Width - background.X * 2;
            background.Height = Container.Height - background.Y-1;
            Container.Children.Add(background);

            var menuItemText = new TextWidget();
            menuItemText.BuildDefaultGauge();
            menuItemText.ColorSet_Day = Color.Black;
            menuItemText.DisplayName = "MenuText";
            menuItemText.FontHeight = 20;
            menuItemText.VerticalTextAlignment = Alignment.Center;
            menuItemText.X = 40;
            menuItemText.Y = 10;
            // X = 40 leaves room for the icon placed at X = 4. Width is 300 - 40 = 260, and height
            // is 50 - 10*2 = 30, centred vertically.
            menuItemText.Width = Container.Width - menuItemText.X;
            menuItemText.Height = Container.Height - menuItemText.Y*2;
            Container.Children.Add(menuItemText);

            var menuItemIcon = new ImageWidget();
            menuItemIcon.BuildDefaultGauge();
            menuItemIcon.DisplayName = "MenuIcon";
            // The icon's size is left as set by BuildDefaultGauge.
            menuItemIcon.X = 4;
            menuItemIcon.Y = 4;
            Container.Children.Add(menuItemIcon);
            
            // MenuBindingType must be set before ScreenObject in these initializers, because the
            // MenuBindingType setter clears ScreenObject; in the other order the GUID would be
            // wiped.
            MenuStyleBindings.Add(new MenuStyleDataBinding()
            {
                MenuBindingType = MenuBindingType.MenuText,
                ScreenObject = menuItemText.GuidAsString
            });

            MenuStyleBindings.Add(new MenuStyleDataBinding()
            {
                MenuBindingType = MenuBindingType.MenuIcon,
                ScreenObject = menuItemIcon.GuidAsString
            });
        }
        /// <summary>
        /// Returns Name as stored, which may be null for an unnamed style.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // When either argument is null, the method returns without running the base export.
            if (package == null || validationitems == null)
                return;
            
            base.PrepareForExport(package, validationitems);
            
            //Get Images
            foreach (var gauge in Container.Children)
            {
                // Only the container's direct children are visited; any widgets nested inside them
                // are not scanned for images.
                foreach (var image in gauge.Images)
                {
                    package.ImageItems.Add(new ExportImageInfo(image));
                }
            }
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            
            // If no application is named "Menu", the imported style is not added anywhere and no
            // images are loaded.
            var menuApp =ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(item => item.ApplicationName == "Menu").FirstOrDefault();
            
            if(menuApp!= null)
            {
                // This is a direct cast, so an application data entity that is not MenuData throws
                // InvalidCastException.
                var menuData = (MenuData) menuApp.ApplicationDataEntity;
                menuData.MenuStyles.Add(this);

                foreach (var screenObject in Container.Children)
                {
                    if(screenObject is ImageWidgetBase)
                    {
                        // Both the day and night image properties are loaded for every image
                        // widget among the direct children.
                        ImageWidgetBase.LoadImage(package, screenObject, ImageWidgetBase.DayImageProperty);
                        ImageWidgetBase.LoadImage(package, screenObject, ImageWidgetBase.NightImageProperty);
                    }
                }
            }
        }


        /// <summary>
        /// Performs a linear scan. It is true only when a single binding matches both the widget
        /// GUID string and the binding type.
        /// </summary>
        internal bool IsBound(MenuBindingType menuBindingType, string boundItem)
        {
            foreach (var boundVariable in MenuStyleBindings)
            {
                if (boundVariable.ScreenObject == boundItem && menuBindingType == boundVariable.MenuBindingType)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
