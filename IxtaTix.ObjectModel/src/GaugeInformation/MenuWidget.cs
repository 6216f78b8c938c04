/*
 * Shows one menu from the Menu application's data inside a gauge and tracks which menu item is
 * selected. The Menu property holds the guid of a menu root, and selectedItem holds the guid of
 * the current item. SendCommand passes each movement to the selected item's GetSelectedItem and
 * stores the guid it returns. OnPrepareToDraw lays out one page of rows and records each drawn
 * row's rectangle in menuItemsBounds. CheckMenuItemsClicked hit-tests those rectangles, so clicks
 * resolve only against the layout from the most recent prepare.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation.RenderingEngine;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;


namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// A widget designed to help display menu stytes in an application
    /// </summary>
    public class MenuWidget : ApplicationWidget
    {
        public static readonly EntityClass ApplicationWidgetClass = new EntityClass("MenuWidget");
        /// <summary>
        /// Properties 302 and 303 redirect to the positioned object's width and height, so the
        /// widget's size is stored in the inherited properties.
        /// </summary>
        public static readonly EntityRedirectProperty OverrideWidthProperty = new EntityRedirectProperty(302, PositionedObject.WidthProperty);
        public static readonly EntityRedirectProperty OverrideHeightProperty = new EntityRedirectProperty(303, PositionedObject.HeightProperty);
        /// <summary>
        /// Holds the guid of the chosen MenuDataItemRoot; it is read through Menu, which turns null
        /// into an empty string.
        /// </summary>
        public static readonly EntityPointerProperty MenuProperty = new EntityPointerProperty(304, "Menu")
        {
            Label = "Display Menu",
            Group = "Menu Setup",
            DisplayOrdinal = 0
        };
        /// <summary>
        /// Guid of the selected menu item. Null or empty means no selection yet, and
        /// OnPrepareToDraw then creates one. Changing Menu clears it.
        /// </summary>
        private string selectedItem;
        /// <summary>
        /// Maps a row's guid (a menu item's, or an enumeration value's) to the rectangle it was
        /// drawn in during the last OnPrepareToDraw. That method clears the map at its start.
        /// </summary>
        Dictionary<string, Rectangle> menuItemsBounds = new Dictionary<string, Rectangle>();

        public MenuWidget()
        {
            this.ApplicationType = "MenuApp";
        }

        /// <summary>
        /// The currently selected item of the menu.
        /// This can be initialized with an item you wish to select.  On Prepare to Draw
        /// </summary>
        public string SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // The value is not checked. A guid that is not in the current menu makes
                // SendCommand fall back to the root's first item.
                selectedItem = value;
            }
        }

        public override string TypeDescription
        {
            get
            {
                return "Menu Widget";
            }
        }

        public override System.Drawing.Image Icon
        {
            get
            {
                return IxtaTix.ObjectModel.Properties.Resources.table_row;
            }
        }

        public override List<StringInstanceSet> Strings
        {
            get
            {
                // Adds to the base list the display text of every item in the selected menu, depth
                // first: each item comes before its children, through GatherStrings.
                List<StringInstanceSet> strings = base.Strings;
                if (this.ApplicationData != null)
                {
                    foreach (var menu in this.ApplicationData.MenuDefinitions)
                    {
                        if (menu.GuidAsString == Menu)
                        {
                            foreach (var menuText in menu.MenuDataItems)
                            {
                                strings.Add(menuText.DisplayValue);
                                GatherStrings(strings, menuText);
                            }
                        }
                    }
                }
                return strings;
            }
        }

        /// <summary>
        /// Recursive helper: adds each child's DisplayValue, then descends into that child, so
        /// items at every depth below menuText are collected.
        /// </summary>
        private void GatherStrings(List<StringInstanceSet> strings, MenuDataItemBase menuText)
        {
            foreach (var menuItem in menuText.MenuDataItems)
            {
                strings.Add(menuItem.DisplayValue);
                GatherStrings(strings, menuItem);
            }
        }

        /// <summary>
        /// Retrieves the Menu Application
        /// </summary>
        public static ApplicationInformation Application
        {
            get
            {
                // Searched again on every access, and the first application named "Menu" wins.
                // ApplicationData reads this property twice per call.
                return ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(n => n.ApplicationName == "Menu").FirstOrDefault();
            }
        }

        public MenuData ApplicationData
        {
            get
            {
                if (Application == null)
                {
                    return null;
                }
                return Application.ApplicationDataEntity as MenuData;
            }
        }

        /// <summary>
        /// The guid of the Menu to display in this widget
        /// </summary>
        public string Menu
        {
            get
            {
                string menu = GetValue<string>(MenuProperty);
                // Null becomes an empty string, so comparisons with GuidAsString never have to
                // handle null, and an unset menu matches no root.
                return (menu == null) ? string.Empty : menu;
            }

            set
            {
                this.SetValue(MenuProperty, value);
                // The old selection belongs to the previous menu, so it is cleared. The next
                // prepare then picks a default.
                this.selectedItem = null;
            }
        }

        /// <summary>
        /// Adds a "Selected Menu Item" dropdown only when menu data exists. It offers "(None
        /// Selected)" (empty guid) and every item of the chosen menu under its full path. The root
        /// itself is left out.
        /// </summary>
        public override List<PropertyEditInfo> GetEditableProperties()
        {
            var properties = base.GetEditableProperties();
            if(this.ApplicationData != null)
            {
                PropertyEditInfo selectedItems = new PropertyEditInfo();
                selectedItems.PropertyName = nameof(SelectedItem);
                selectedItems.PropertyLabel = "Selected Menu Item";
                selectedItems.PropertyGroup = "Menu Setup";
                selectedItems.Hyperlink = false;
                selectedItems.PropertyType = typeof(string);

                var selectedItemList = new ConfigListItemCollection();

                EntityCollection<MenuDataItemBase> menuRoots = this.ApplicationData.MenuDefinitions;
                selectedItemList.Add("(None Selected)", string.Empty);
                foreach(MenuDataItemBase root in menuRoots)
                {
                    if(this.Menu == root.GuidAsString)
                    {
                        var allItems = root.GatherEntities(typeof(MenuDataItemBase), false, false);
                        foreach(MenuDataItemBase item in allItems)
                        {
                            // The root is the menu itself, not a selectable row.
                            if(!(item is MenuDataItemRoot))
                            {
                                selectedItemList.Add(item.MenuPathFull, item.GuidAsString);
                            }
                        }
                    }
                }
                selectedItems.UpdateDropDownValues(selectedItemList); 

                // The property ends up with Hyperlink true, replacing the false set above.
                selectedItems.Hyperlink = true;
                properties.Add(selectedItems);

                return properties;
            }
            return properties;
        }

        /// <summary>
        /// Returns false for a null info and for any property whose name contains "Redirected",
        /// which keeps it out of the editor. The Menu property gets a dropdown of menu roots by
        /// name, plus "(None Selected)" mapped to an empty string.
        /// </summary>
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            if (info == null)
            {
                return false;
            }

            if(info.PropertyName.Contains("Redirected"))
            {
                return false;
            }

            if(info.PropertyName == "Menu")
            {
                ConfigListItemCollection menus = new ConfigListItemCollection();
                menus.Add("(None Selected)", string.Empty);
                if (this.ApplicationData != null)
                {
                    // Each definition is cast to MenuDataItemRoot here.
                    foreach (MenuDataItemRoot menu in this.ApplicationData.MenuDefinitions)
                    {
                        menus.Add(menu.Name, menu.GuidAsString);
                    }
                }
                info.UpdateDropDownValues(menus);
                info.Hyperlink = true;
            }

            return base.OnAddEditableProperty(info);
        }

        public override void BuildDefaultGauge()
        {
            base.BuildDefaultGauge();
            this.DisplayName = "Menu Widget";
        }

        /// <summary>
        /// The widget adds nothing to the fonts list.
        /// </summary>
        public override void AddFonts(CultureInformation.FontsList fonts)
        {
            //Do Nothing
        }

        protected virtual void OnPrepareToDraw(RenderingEngine.DrawingEngine drawingEngine)
        {
            // Cleared before anything else, so that every early return below leaves no rectangles
            // from an earlier layout for CheckMenuItemsClicked to match.
            menuItemsBounds.Clear();
            Arg.ValidateNotNull(nameof(drawingEngine), drawingEngine);
            try
            {
                //When we do a draw, we only want to actually run the prepare to draw, not the actual drawing commands
                //This will allow us to get the bounding boxes.
                drawingEngine.GeneratePrimitivesOnDraw = false;

                Rectangle bounds = this.Bounds;

                // A zero-sized widget gets no layout, and the bounds map stays empty.
                if (bounds.Width == 0 || bounds.Height == 0)
                {
                    return;
                }

                if(this.ApplicationData == null)
                {
                    return;
                }

                MenuDataItemBase selectedRoot = this.ApplicationData.MenuDefinitions.FirstOrDefault(j => j.GuidAsString == this.Menu);
                MenuDataItemRoot root = selectedRoot as MenuDataItemRoot;
                if (root == null)
                {
                    return;
                }

                //Update all menu items
                root.EvaluateMenuItems();

                //Get the positioning for this menu
                if (string.IsNullOrEmpty(selectedItem))
                {
                    //By Default lets make sure we are row 1
                    this.SendCommand(MenuMovementType.Next);
                    // With no selection, SendCommand's fallback starts from the root's first item.
                    // Next followed by Prev is meant to end on a valid selection near that first
                    // item.
                    this.SendCommand(MenuMovementType.Prev);
                }

                int horizontalOffset = 0;
                int verticalOffset = 0;
                // Starting offsets by direction: ScrollUp starts at the widget's height and
                // ScrollLeft at its width; ScrollDown and ScrollRight start at zero.
                if (root.MenuDirection == MenuDirection.ScrollUp)
                {
                    verticalOffset = this.Height;
                }
                else if (root.MenuDirection == MenuDirection.ScrollLeft)
                {
                    horizontalOffset = this.Width;
                }

                // Lookup is by guid within the selected root only; a guid from another menu
                // returns null and ends the layout.
                MenuDataItemBase currentItem = (MenuDataItemBase)root.FindChildEntity(this.selectedItem);
                MenuDataItemEnumVariable enumVariableItem = currentItem as MenuDataItemEnumVariable;

                if (currentItem == null)
                {
                    return;
                }
                // The rows are the selected item's siblings, taken from the parent's
                // VisibleMenuItems. Enum variable items are left out here. This query is deferred,
                // so it runs again each time allVisible is enumerated below, including the Get*
                // calls.
                var allVisible = (from menuItem in ((MenuDataItemBase)currentItem.Parent).VisibleMenuItems
                                  where !(menuItem is MenuDataItemEnumVariable)
                                  select new { ID = menuItem.GuidAsString, Selected = this.selectedItem == menuItem.GuidAsString, MyText = menuItem.DisplayValue, MyStyle = menuItem.GetStyle(this.selectedItem == menuItem.GuidAsString), MyVariable = menuItem.GetVariable(), MyUnit = menuItem.GetUnit(), MyLabel = menuItem.GetLabel(), MyDecimalPlaces = menuItem.GetDecimalPlaces() });

                if(enumVariableItem != null)
                {
                    // Resolves the enum item's variable by guid. If it is missing, no enumeration
                    // rows are added.
                    var variable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(tempVar => tempVar.GuidAsString == enumVariableItem.MappedVariable.MappedVariable).FirstOrDefault();
                    if(variable != null)
                    {
                        // Adds one row per enumeration value, styled by the enum item. A row is
                        // marked Selected when its value equals the variable's InitialValue. Union
                        // drops rows that equal an earlier row in every property. Both queries
                        // must build the same anonymous type for Union to compile.
                        allVisible = allVisible.Union(from enumValue in variable.Enumerations
                                                      select new { ID = enumValue.GuidAsString, Selected = variable.InitialValue == enumValue.Value, MyText = enumValue.DisplayValue, MyStyle = enumVariableItem.GetStyle(variable.InitialValue == enumValue.Value), MyVariable = variable.GuidAsString, MyUnit = (string)null, MyLabel = (StringInstanceSet)null, MyDecimalPlaces = 0 });
                    }
                }
                // Any other edit-variable item replaces everything above with just itself. An
                // enum item keeps the enumeration rows added above.
                if(currentItem is MenuDataItemEditVariableBase && enumVariableItem == null)
                {

                    // Only the item whose reference equals currentItem passes the filter, so this
                    // yields at most one row.
                    allVisible = from menuItem in ((MenuDataItemBase)currentItem.Parent).VisibleMenuItems
                                 where menuItem == currentItem
                                 select new { ID = menuItem.GuidAsString, Selected = this.selectedItem == menuItem.GuidAsString, MyText = menuItem.DisplayValue, MyStyle = menuItem.GetStyle(this.selectedItem == menuItem.GuidAsString), MyVariable = menuItem.GetVariable(), MyUnit = menuItem.GetUnit(), MyLabel = menuItem.GetLabel(), MyDecimalPlaces = menuItem.GetDecimalPlaces() };
                }
                var menuItems = allVisible.ToList();

                // Enumerates the deferred query a second time. The row found is compared to the
                // list by value, which anonymous types support.
                var selectedMenuItem = allVisible.Where(temp => temp.Selected).FirstOrDefault();
                // Page of the selected row. Example: with 4 items per page, a selected row at
                // index 6 gives 6/4 = 1.5, floored to page 1, which shows rows 4 to 7. If no row
                // is selected, IndexOf returns -1, which gives floor(-0.25) = -1.
                int selectedPage = (int)Math.Floor(((float)menuItems.IndexOf(selectedMenuItem)) / ((float)root.ItemsPerPage));

                if (selectedPage < 0) //There is currently a bug that sometimes selects an item that is not initialized and makes this a negative number
                {
                    selectedPage = 0;
                }
                // First row of the chosen page. The loop draws at most ItemsPerPage rows from
                // here.
                int startIndex = (selectedPage * root.ItemsPerPage);
                //Find what items are currently visible
                for (int i = startIndex; i < ((selectedPage * root.ItemsPerPage) + root.ItemsPerPage); i++)
                {
                    // A short last page ends the layout early. Later rows are never drawn.
                    if (i >= menuItems.Count)
                    {
                        //We've reached the end of our menu
                        return;
                    }
                    //draw it
                    var currentMenuItem = menuItems[i];
                    MenuStyle menuStyle = currentMenuItem.MyStyle;

                    if(menuStyle == null)
                    {
                        //Sometimes we are getting a menu Style that has been deleted.  Skip this item for now
                        continue;
                    }
                    //Append the width and/or height of the last item, so we draw on top of it.
                    if (root.MenuDirection == MenuDirection.ScrollDown)
                    {
                        // ScrollDown and ScrollLeft subtract the size before drawing. Example,
                        // ScrollLeft: with a width of 120 and rows 40 wide, rows land at x = 80,
                        // 40 and 0.
                        verticalOffset -= menuStyle.Container.Height;
                    }
                    else if (root.MenuDirection == MenuDirection.ScrollLeft)
                    {
                        horizontalOffset -= menuStyle.Container.Width;
                    }

                    // Fills the style's bound children with this row's text, variable and label
                    // before the container generates primitives, so the container picks up this
                    // row's values.
                    UpdateChildGauges(drawingEngine, menuStyle, currentMenuItem.MyText, currentMenuItem.MyVariable, currentMenuItem.MyUnit, currentMenuItem.MyLabel, currentMenuItem.MyDecimalPlaces);
                    // Every push here is matched by the PopTransform below, even when the
                    // container is null.
                    drawingEngine.PushTransform(new TranslateTransform(horizontalOffset, verticalOffset));
                    if (menuStyle.Container != null)
                    {
                        // Frame -1 is passed as the current frame here, as it is for the children
                        // above.
                        menuStyle.Container.GenerateDrawingPrimitives(drawingEngine.DrawingMode, -1);
                        //On draw, save off the bounding rectangle for this particular item, this will be used for touch screen movement

                        if (!menuItemsBounds.ContainsKey(currentMenuItem.ID))
                        {
                            // The rectangle is in widget coordinates at the current offset. If an
                            // ID appears twice, only its first rectangle is kept.
                            menuItemsBounds.Add(currentMenuItem.ID, new Rectangle(horizontalOffset, verticalOffset, menuStyle.Container.Width, menuStyle.Container.Height));
                        }
                    }

                    drawingEngine.PopTransform();

                    //Increment Appropriately
                    if (root.MenuDirection == MenuDirection.ScrollUp)
                    {
                        // ScrollUp and ScrollRight add the size after drawing. Example,
                        // ScrollRight: rows 40 wide land at x = 0, 40 and 80.
                        verticalOffset += menuStyle.Container.Height;
                    }
                    else if (root.MenuDirection == MenuDirection.ScrollRight)
                    {
                        horizontalOffset += menuStyle.Container.Width;
                    }
                }
            }
            finally
            {
                //Set this back, just in case what we had above throws an exception
                drawingEngine.GeneratePrimitivesOnDraw = true;
            }
        }

        /// <summary>
        /// Generates each child of the style's container, then fills it by binding. MenuText
        /// children get the row text, MenuDataValue gauges are pointed at the row's variable, and
        /// MenuUnitText children get the label. Each primitive of a bound text child is cast to
        /// TextPrimitive.
        /// </summary>
        private static void UpdateChildGauges(RenderingEngine.DrawingEngine drawingEngine, MenuStyle widget, StringInstanceSet myText, string myVarGuid, string toUnit, StringInstanceSet labelText, int decimalPlaces)
        {

            foreach (PositionedObject child in widget.Container.Children)
            {
                child.GenerateDrawingPrimitives(drawingEngine.DrawingMode, -1);
                if (widget.IsBound(MenuBindingType.MenuText, child.GuidAsString))
                {
                    foreach (ScreenPrimitive primitive in child.Primitives)
                    {
                        TextPrimitive textItem = (TextPrimitive)primitive;
                        textItem.TextValue = myText;
                    }
                }
                else if (widget.IsBound(MenuBindingType.MenuDataValue, child.GuidAsString))
                {
                    //Set the variable connection for the gauge to our variable, and regenerate drawing primitives 
                    Gauge gauge = child as Gauge;
                    if (gauge != null)
                    {
                        // Looks up the row's variable by guid. A null or unknown guid leaves the
                        // gauge as it was.
                        Variable mappedVariable = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.Where(tempVar => tempVar.GuidAsString == myVarGuid).FirstOrDefault();
                        if (mappedVariable != null)
                        {
                            // Copies the stored value into the simulation value, so the gauge
                            // shows the menu's current setting.
                            mappedVariable.StaticSimulationCurrentValue = mappedVariable.InitialValue;
                            // Change notification is suspended while the gauge is rebound and
                            // regenerated for this row. These per-row settings are meant not to
                            // raise change events. It is turned back on after generation.
                            EntityBase.SuspendChangeNotification = true;
                            ((IEntity)gauge).SetValue(Gauge.DataGuidProperty, mappedVariable.GuidAsString, false);
                            ((IEntity)gauge).SetValue(Gauge.ToUnitNameProperty, toUnit, false);
                            if (gauge is TextGaugeBase)
                            {
                                ((IEntity)gauge).SetValue(TextGaugeBase.IndicatorDecimalsProperty, decimalPlaces, false);
                            }
                            gauge.GenerateDrawingPrimitives(drawingEngine.DrawingMode, -1);
                            EntityBase.SuspendChangeNotification = false;
                        }
                    }
                }
                else if(widget.IsBound(MenuBindingType.MenuUnitText, child.GuidAsString))
                {
                    if(labelText == null)
                    {
                        // A missing label becomes an empty string set, so the unit text is blanked
                        // rather than left from an earlier row.
                        labelText = new StringInstanceSet();
                    }
                    foreach (ScreenPrimitive primitive in child.Primitives)
                    {
                        TextPrimitive textItem = (TextPrimitive)primitive;
                        textItem.TextValue = labelText;
                    }
                }
            }
        }

        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);

            //only do this if we are exporting, not saving.  If we are saving, 
            //we don't want to overwrite the default size if the size is bound.
            if (serializer.Format == SerializerFormats.LargeDeviceFormat || serializer.Format == SerializerFormats.SmallDeviceFormat)
            {
                //Clear out the bindings and take the current value of height and width
                this.Height = this.Height;
                this.Width = this.Width;
            }
        }

        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            Arg.ValidateNotNull(nameof(validationItems), validationItems);

            // The base checks run first. The menu check then returns early as soon as any
            // definition's guid equals Menu.
            base.OnValidate(validationItems);

            //Check for a valid menu
            if (ApplicationData != null)
            {
                foreach (var item in ApplicationData.MenuDefinitions)
                {
                    if (((MenuDataItemRoot)item).GuidAsString == this.Menu)
                    {
                        return;
                    }
                }
            }
            // Reached when there is no menu data or no root matches. An empty Menu matches no
            // root.
            validationItems.Add(new ValidationError("Menu Widget must have a valid menu", "Gauge", ErrorLevel.Error, this));

        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            // Generates the container of every menu style in the application, not only the styles
            // used by the selected menu.
            if(this.Height > 0 && this.Width > 0 && this.ApplicationData != null)
            {
                foreach(var item in ApplicationData.MenuStyles)
                {
                    item.Container.GenerateDrawingPrimitives(modes, currentFrame);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no menu data, or when the root has no items and nothing is
        /// selected. If the root is not found, selectedItem stays as it was. The result is looked
        /// up across all menu data by the new guid, so it is null when that guid is not an entity
        /// there.
        /// </summary>
        public MenuDataItemBase SendCommand(MenuMovementType moveType)
        {

            if (this.ApplicationData == null)
            {
                return null;
            }
            MenuDataItemRoot root = this.ApplicationData.MenuDefinitions.FirstOrDefault(x => x.GuidAsString == this.Menu) as MenuDataItemRoot;
            if (root != null)
            {
                //Try to get our item
                MenuDataItemBase item = (MenuDataItemBase)root.FindChildEntity(this.selectedItem);
                if (item == null)
                {
                    //If we don't find it, reset to the top item
                    if (root.MenuDataItems.Count > 0)
                    {
                        // An unknown or empty selection falls back to the root's first top-level
                        // item, and the movement is applied from there.
                        item = root.MenuDataItems[0];
                    }
                    else
                    {
                        return null;
                    }
                }

                //Get the next item based on the logic of the item.
                this.selectedItem = item.GetSelectedItem(moveType, this.selectedItem);
            }

            return (MenuDataItemBase)this.ApplicationData.FindChildEntity(this.selectedItem);
        }

        /// <summary>
        /// Forwards the movement only to a MenuDataItemEditVariable found under the selected root.
        /// Other items and unknown guids are ignored, and the selection does not change.
        /// </summary>
        public void PerformExpressionAction(MenuMovementType moveType, string itemToChange)
        {
            if (this.ApplicationData == null)
            {
                return;
            }
            MenuDataItemRoot root = this.ApplicationData.MenuDefinitions.FirstOrDefault(x => x.GuidAsString == this.Menu) as MenuDataItemRoot;
            if(root != null)
            {
                var child = root.FindChildEntity(itemToChange);
                if(child != null && child is MenuDataItemEditVariable)
                {
                    ((MenuDataItemEditVariable)child).PerformExpressionAction(moveType);
                }
            }
        }

        /// <summary>
        /// Hit-tests the rectangles stored by the last OnPrepareToDraw. The first rectangle in the
        /// map's enumeration order that contains the point wins. The point must be in the same
        /// widget coordinates as those offsets.
        /// </summary>
        public MenuDataItemBase CheckMenuItemsClicked(Point clickCoordinates)
        {
            foreach (var kvp in this.menuItemsBounds)
            {
                if (kvp.Value.Contains(clickCoordinates))
                {
                    VariableEnumeration variableEnum = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.FindChildEntity(kvp.Key) as VariableEnumeration;
                    // A click on an enumeration row writes that value into the parent variable's
                    // InitialValue. The selection stays on the enum item, whose Select handling in
                    // MenuDataItemEnumVariable is passed on as Back to its base.
                    if (variableEnum != null)
                    {
                        (variableEnum.Parent as Variable).InitialValue = variableEnum.Value;
                        return this.SendCommand(MenuMovementType.Select);
                    }
                    // A click on an ordinary row selects that row first, so Select acts on the
                    // clicked item.
                    this.selectedItem = kvp.Key;
                    return this.SendCommand(MenuMovementType.Select);
                }
            }
            return null; //No menu items clicked
        }
    }
}
