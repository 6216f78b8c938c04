using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.ExpressionEngine;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.Programming;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Base Menu Item definition
    /// </summary>
    public class MenuDataItemBase : EntityBase, IHasName, ICacheable
    {
        #region Static Class/Property definitions.

        /// <summary>
        /// The name property
        /// </summary>
        public static readonly EntityProperty NameProperty = new EntityProperty(101, "Name", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The menu data items property
        /// </summary>
        public static readonly EntityProperty MenuDataItemsProperty = new EntityProperty(104, "MenuDataItems");

        /// <summary>
        /// The filter expression property
        /// </summary>
        public static readonly ExpressionEntityProperty FilterExpressionProperty = new ExpressionEntityProperty(105, "FilterExpression");

        /// <summary>
        /// The display value property
        /// </summary>
        public static readonly EntityProperty DisplayValueProperty = new EntityProperty(109, "DisplayValue");

        /// <summary>
        /// The menu style property
        /// </summary>
        public static readonly MenuStylePointerProperty MenuStyleProperty = new MenuStylePointerProperty(110, "MenuStyle") { SerializationType = SerializerFormats.ConfigToolFormat };

        /// <summary>
        /// The menu style selected property
        /// </summary>
        public static readonly MenuStylePointerProperty MenuStyleSelectedProperty = new MenuStylePointerProperty(111, "MenuStyleSelected") { SerializationType = SerializerFormats.ConfigToolFormat };

        /// <summary>
        /// The help text property
        /// </summary>
        public static readonly EntityProperty HelpTextProperty = new EntityProperty(112, "HelpText", SerializerFormats.ConfigToolFormat);

        /// <summary>
        /// The hide in simplified UI property
        /// </summary>
        public static readonly EntityProperty HideInSimplifiedUIProperty = new EntityProperty(113, "HideInSimplifiedUI", SerializerFormats.ConfigToolFormat);


        /// <summary>
        /// The menu item data property
        /// </summary>
        public static readonly EntityProperty MenuItemDataProperty = new EntityProperty(114, "MenuItemData");

        #endregion

        /// <summary>
        /// The visible
        /// </summary>
        private bool visible;


        #region Public Properties

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>
        /// The selected item.
        /// </value>
        public MenuDataItemBase SelectedItem { get; set; }
        public int MenuItemData
        {
            get
            {
                return GetValue<int>(MenuItemDataProperty);
            }
            set
            {
                SetValue(MenuItemDataProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hide in simplified UI].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [hide in simplified UI]; otherwise, <c>false</c>.
        /// </value>
        public bool HideInSimplifiedUI
        {
            get
            {
                return GetValue<bool>(HideInSimplifiedUIProperty);
            }
            set
            {
                SetValue(HideInSimplifiedUIProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the help text.
        /// </summary>
        /// <value>
        /// The help text.
        /// </value>
        public string HelpText
        {
            get
            {
                return GetValue<string>(HelpTextProperty);
            }
            set
            {
                SetValue(HelpTextProperty, value);
            }
        }

        /// <summary>
        /// Gets the menu path as a string.
        /// </summary>
        /// <value>
        /// The menu path.
        /// </value>
        public string MenuPath
        {
            get
            {
                // Trim removes characters, not a suffix: every character that appears in this
                // item's display value is stripped from both ends of the full path.
                if (MenuPathFull != null)
                    return MenuPathFull.Trim(DisplayValue.GetDisplayValue(CultureConfiguration.CurrentLanguage).ToString().ToCharArray());
                return "\\";
            }
        }

        /// <summary>
        /// Gets or sets if the current item should be visible depending on the expression and if the 
        /// parent should be visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible
        {
            get
            {
                // An item is hidden whenever a non-root ancestor is hidden, whatever its own flag
                // says. The root itself is not checked.
                if (Parent != null && !(Parent is MenuDataItemRoot) && !((MenuDataItemBase)Parent).Visible)
                    return false;
                return visible;
            }
            set
            {
                visible = value;
            }
        }

        /// <summary>
        /// Gets the full path with the \ represent the path of the menu items from 
        /// the root node down as a string.
        /// </summary>
        /// <value>
        /// The menu path full.
        /// </value>
        public string MenuPathFull
        {
            get
            {
                string path = null;
                // This walks up to the root and builds the path as "\A\B" from the display values
                // in the current language. The item must sit under a MenuDataItemRoot.
                for (EntityBase ie = this; !(ie is MenuDataItemRoot); ie = ie.Parent)
                {
                    path = "\\" + ((MenuDataItemBase)ie).DisplayValue.GetDisplayValue(CultureConfiguration.CurrentLanguage).ToString() + path;
                }
                return path;
            }
        }

        /// <summary>
        /// Gets the menu data item root.
        /// </summary>
        /// <value>
        /// The menu data item root.
        /// </value>

        public MenuDataItemRoot RootMenu
        {
            get
            {
                return GetParent<MenuDataItemRoot>();
            }
        }

        /// <summary>
        /// Gets the menu data parent.
        /// </summary>
        /// <value>
        /// The menu data parent.
        /// </value>
        public MenuData MenuData
        {
            get
            {
                return GetParent<MenuData>();
            }
        }

        /// <summary>
        /// Gets the visible menu items.
        /// </summary>
        /// <value>
        /// The visible menu items.
        /// </value>
        public List<MenuDataItemBase> VisibleMenuItems
        {
            get
            {
                return MenuDataItems.Where(x => x.Visible).ToList();
            }
        }

        /// <summary>
        /// Gets or sets the menu data items.
        /// </summary>
        /// <value>
        /// The menu data items.
        /// </value>
        public EntityCollection<MenuDataItemBase> MenuDataItems
        {
            get
            {
                return GetValue<EntityCollection<MenuDataItemBase>>(MenuDataItemsProperty);
            }
            set
            {
                SetValue(MenuDataItemsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return GetValue<string>(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the menu style.
        /// </summary>
        /// <value>
        /// The menu style.
        /// </value>
        public string MenuStyle
        {
            get
            {
                return GetValue<string>(MenuStyleProperty);
            }
            set
            {
                SetValue(MenuStyleProperty, value);
            }
        }

        /// <summary>
        /// Gets the name of the menu style display.
        /// </summary>
        /// <value>
        /// The name of the menu style.
        /// </value>
        public string MenuStyleDisplay
        {
            get
            {
                foreach (MenuStyle item in MenuData.MenuStyles)
                {
                    if (item.GuidAsString == MenuStyle)
                    {
                        return item.Name;
                    }
                }
                MenuDataItemBase parent = Parent as MenuDataItemBase;
                // When no style matches, the parent's name is shown with the "Inherit-" prefix, so
                // a chain of ancestors still shows a single prefix. The top level shows "Not
                // Specified".
                return parent != null ? "Inherit-" + parent.MenuStyleDisplay.Replace("Inherit-", string.Empty) : "Not Specified";
            }
        }

        /// <summary>
        /// Gets or sets the menu style selected.
        /// </summary>
        /// <value>
        /// The menu style selected.
        /// </value>
        public string MenuStyleSelected
        {
            get
            {
                return GetValue<string>(MenuStyleSelectedProperty);
            }
            set
            {
                SetValue(MenuStyleSelectedProperty, value);
            }
        }


        /// <summary>
        /// Gets the name of the menu style selected display.
        /// </summary>
        /// <value>
        /// The name of the menu style selected.
        /// </value>
        public string MenuStyleSelectedDisplay
        {
            get
            {
                foreach (MenuStyle item in MenuData.MenuStyles)
                {
                    if (item.GuidAsString == MenuStyleSelected)
                    {
                        return item.Name;
                    }
                }
                MenuDataItemBase parent = Parent as MenuDataItemBase;
                return parent != null ? "Inherit-" + parent.MenuStyleSelectedDisplay.Replace("Inherit-", string.Empty) : "Not Specified";
            }
        }

        /// <summary>
        /// Gets or sets the display value.
        /// </summary>
        /// <value>
        /// The display value.
        /// </value>
        public StringInstanceSet DisplayValue
        {
            get
            {
                return GetValue<StringInstanceSet>(DisplayValueProperty);
            }
            set
            {
                SetValue(DisplayValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the filter expression.
        /// </summary>
        /// <value>
        /// The filter expression.
        /// </value>
        public Expression FilterExpression
        {
            get
            {
                return GetValue<Expression>(FilterExpressionProperty);
            }
            set
            {
                SetValue(FilterExpressionProperty, value);
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuDataItemBase"/> class.
        /// </summary>
        public MenuDataItemBase()
        {
            DisplayValue = new StringInstanceSet();
            MenuDataItems = new EntityCollection<MenuDataItemBase>();
            FilterExpression = new Expression();
        }

        #endregion
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Finds the unselected style by id
        /// </summary>
        /// <returns></returns>
        public MenuStyle FindUnselectedStyle()
        {
            foreach (MenuStyle item in MenuData.MenuStyles)
            {
                if (item.GuidAsString == MenuStyle)
                {
                    return item;
                }
            }
            MenuDataItemBase parent = Parent as MenuDataItemBase;
            // A style that is not found here is inherited from the nearest ancestor item that sets
            // one. The result is null above the top level.
            return parent != null ? parent.FindUnselectedStyle() : null;
        }

        /// <summary>
        /// Finds the selected style by id
        /// </summary>
        /// <returns></returns>
        public MenuStyle FindSelectedStyle()
        {
            foreach (MenuStyle item in MenuData.MenuStyles)
            {
                if (item.GuidAsString == MenuStyleSelected)
                {
                    return item;
                }
            }
            MenuDataItemBase parent = Parent as MenuDataItemBase;
            return parent != null ? parent.FindSelectedStyle() : null;
        }

        /// <summary>
        /// Gathers the fonts.
        /// </summary>
        /// <param name="fonts">The fonts.</param>
        /// <exception cref="System.ArgumentNullException">fonts</exception>
        public void GatherFonts(FontsList fonts)
        {
            Arg.ValidateNotNull("fonts", fonts);
            
            MenuStyle mstyle = FindSelectedStyle();
            if (mstyle != null)
            {
                GatherStyleFonts(fonts, mstyle);
            }
            mstyle = FindUnselectedStyle();
            if (mstyle != null)
            {
                GatherStyleFonts(fonts, mstyle);
            }

            foreach (MenuDataItemBase mdi in MenuDataItems)
            {
                mdi.GatherFonts(fonts);
            }
        }

        /// <summary>
        /// Gathers the style fonts.
        /// </summary>
        /// <param name="fonts">The fonts.</param>
        /// <param name="style">The style.</param>
        private void GatherStyleFonts(FontsList fonts, MenuStyle style)
        {
            foreach (PositionedObject po in style.Container.Children)
            {
                po.AddFonts(fonts);
                // Only exact TextPrimitive types match, so subclasses of TextPrimitive are not
                // included here.
                foreach (TextPrimitive tp in po.Primitives.Where(x=>x.GetType()==typeof(TextPrimitive)))
                {
                    Dictionary<string, string> additionalDictionayList = new Dictionary<string, string>();
                    this.OnGatherFontStrings(additionalDictionayList);
                    // The strings of the only child are added when this style binds the object as
                    // unit text and there is exactly one child.
                    if (style.IsBound(MenuBindingType.MenuUnitText, po.GuidAsString) && MenuDataItems.Count == 1)
                    {
                        MenuDataItems[0].OnGatherFontStrings(additionalDictionayList);
                    }

                    // The font group is looked up by key in the current culture configuration.
                    fonts.Add(ConfigurationService.CurrentConfiguration.CultureConfiguration.FontGroups.FindByKey(tp.FontGroup) as FontGroup, tp.FontHeight, false,additionalDictionayList);
                }
            }
        }

        /// <summary>
        /// Called when [gather font strings].
        /// </summary>
        /// <param name="otherStrings">The other strings.</param>
        protected virtual void OnGatherFontStrings(Dictionary<string, string> otherStrings)
        {
            CultureConfiguration.GetStrings(DisplayValue, otherStrings);
        }

        /// <summary>
        /// Gathers the strings.
        /// </summary>
        /// <param name="strings">The strings.</param>
        /// <exception cref="System.ArgumentNullException">strings</exception>
        public virtual void GatherStrings(StringsList strings)
        {
            Arg.ValidateNotNull("strings", strings);

            strings.Add(DisplayValue);
            MenuStyle mstyle = FindSelectedStyle();
            if (mstyle != null)
            {
                foreach (PositionedObject po in mstyle.Container.Children)
                {
                    foreach (var si in po.Strings)
                    {
                        strings.Add(si);
                    }
                }
            }
            mstyle = FindUnselectedStyle();
            if (mstyle != null)
            {
                foreach (PositionedObject po in mstyle.Container.Children)
                {
                    foreach (var si in po.Strings)
                    {
                        strings.Add(si);
                    }
                }
            }

            foreach (MenuDataItemBase mdi in MenuDataItems)
            {
                mdi.GatherStrings(strings);
            }
        }

        /// <summary>
        /// Called when [validate].
        /// </summary>
        /// <param name="validationItems">The validation items.</param>
        protected override void OnValidate(ValidationItemCollection validationItems, System.Threading.CancellationTokenSource cancellationTokenSource = null)
        {
            base.OnValidate(validationItems);
            foreach (MenuDataItemBase mdi in MenuDataItems)
            {
                mdi.OnValidate(validationItems);
            }
        }

        /// <summary>
        /// Gathers the images.
        /// </summary>
        /// <param name="images">The images.</param>
        /// <exception cref="System.ArgumentNullException">images</exception>
        public void GatherImages(ImagesList images)
        {
            Arg.ValidateNotNull("images", images);
            foreach (MenuDataItemBase mdi in MenuDataItems)
            {
                mdi.GatherImages(images);
            }

            MenuStyle mstyle = FindSelectedStyle();
            if (mstyle != null)
            {
                foreach (PositionedObject po in mstyle.Container.Children)
                {
                    foreach (ImageInstance ii in po.Images)
                    {
                        images.Add(ii);
                    }
                }
            }
            mstyle = FindUnselectedStyle();
            if (mstyle != null)
            {
                foreach (PositionedObject po in mstyle.Container.Children)
                {
                    foreach (ImageInstance ii in po.Images)
                    {
                        images.Add(ii);
                    }
                }
            }
        }

        /// <summary>
        /// Called when delete.
        /// </summary>
        protected override void OnDelete()
        {
            base.OnDelete();
            // Clearing the child collection is part of deleting this item.
            MenuDataItems.Clear();
        }

        /// <summary>
        /// Prepares for export.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="validationitems">The validationitems.</param>
        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            // Export does nothing at all, for this item or its children, when either argument is
            // null.
            if (package == null || validationitems == null)
                return;

            base.PrepareForExport(package, validationitems);
            foreach (MenuDataItemBase item in MenuDataItems)
            {
                item.PrepareForExport(package, validationitems);
            }
        }

        /// <summary>
        /// Imports the item.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="exportItem">The export item.</param>
        /// <param name="reprocessItems">The reprocess items.</param>
        /// <param name="nameShifts">The name shifts.</param>
        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            ApplicationInformation ai = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.Where(item => item.ApplicationName == "Menu").FirstOrDefault();
            // Only a root is added to the menu application's definitions, and only when an
            // application named "Menu" exists.
            if (ai != null && this is MenuDataItemRoot)
            {
                ((MenuData)ai.ApplicationDataEntity).MenuDefinitions.Add(this);
            }
        }

        /// <summary>
        /// Gets the selected item based on the movement type
        /// </summary>
        /// <param name="moveType">Type of the move.</param>
        /// <param name="currentItem">The current item.</param>
        /// <returns></returns>
        internal virtual string GetSelectedItem(MenuMovementType moveType, string currentItem)
        {
            MenuDataItemBase parentItem = this.Parent as MenuDataItemBase;
            // Items without a menu-item parent, or whose siblings are all hidden, keep the current
            // selection.
            if (parentItem == null || parentItem.VisibleMenuItems.Count < 1)
                return currentItem;

            // Page is the zero-based page of this item among the parent's visible items. With
            // three items per page, index 4 gives page 1.
            int index = parentItem.VisibleMenuItems.IndexOf(this), page = index / parentItem.RootMenu.ItemsPerPage;

            switch (moveType)
            {
                case MenuMovementType.Next:
                    index += 1;
                    break;
                case MenuMovementType.Prev:
                    index -= 1;
                    break;
                case MenuMovementType.Select:
                    // Select moves down into this item's first visible child. An item with no
                    // visible children keeps its own index.
                    if (this.VisibleMenuItems.Count > 0)
                        return this.VisibleMenuItems[0].GuidAsString;
                    break;
                case MenuMovementType.Back:
                    // Back returns to the parent unless the parent is the root. At the top level
                    // the index is unchanged, so this item stays selected.
                    if (!(parentItem is MenuDataItemRoot))
                        return parentItem.GuidAsString;
                    break;
                case MenuMovementType.NextPage:
                    page += 1;
                    // NextPage lands on the first item of the following page. If that page is past
                    // the end, the wrap check below returns the first item.
                    index = page * parentItem.RootMenu.ItemsPerPage;
                    break;
                case MenuMovementType.PrevPage:
                    page -= 1;
                    if (page < 0)
                        page = (parentItem.VisibleMenuItems.Count - 1) / parentItem.RootMenu.ItemsPerPage;
                    index = page * parentItem.RootMenu.ItemsPerPage;
                    break;
            }
            // The upper bound is Count - 1, so the final index falls through to the last branch,
            // which still returns the last item.
            if (index >= 0 && index < parentItem.VisibleMenuItems.Count - 1)
                return parentItem.VisibleMenuItems[index].GuidAsString;
            else
                if (index >= parentItem.VisibleMenuItems.Count)
                return parentItem.VisibleMenuItems[0].GuidAsString;
            else
                return parentItem.VisibleMenuItems[parentItem.VisibleMenuItems.Count - 1].GuidAsString;
        }

        /// <summary>
        /// Gets the style to use based on the selected state.
        /// </summary>
        /// <param name="selected">if set to <c>true</c> [selected].</param>
        /// <returns></returns>
        internal virtual MenuStyle GetStyle(bool selected)
        {
            return selected ? this.FindSelectedStyle() : this.FindUnselectedStyle();
        }

        /// <summary>
        /// Gets the variable to use for this menu item.
        /// </summary>
        /// <returns></returns>
        internal virtual string GetVariable()
        {
            // An item takes its variable, unit, label and decimal places from its first child.
            // These defaults apply when it has none.
            if (MenuDataItems.Count > 0)
                return MenuDataItems[0].GetVariable();
            return string.Empty;
        }

        /// <summary>
        /// Gets the unit to use for this menu item.
        /// </summary>
        /// <returns></returns>
        internal virtual string GetUnit()
        {
            if (MenuDataItems.Count > 0)
                return MenuDataItems[0].GetUnit();
            return string.Empty;
        }

        /// <summary>
        /// Gets the label to use for this menu item.
        /// </summary>
        /// <returns></returns>
        internal virtual StringInstanceSet GetLabel()
        {
            if (MenuDataItems.Count > 0)
                return MenuDataItems[0].GetLabel();
            return null;
        }

        /// <summary>
        /// Gets the decimal places to use for the menu item display.
        /// </summary>
        /// <returns></returns>
        internal virtual int GetDecimalPlaces()
        {
            if (MenuDataItems.Count > 0)
                return MenuDataItems[0].GetDecimalPlaces();
            return 0;
        }

        /// <summary>
        /// Evaluates the menu item based on the equation in the 
        /// expression to process, and sets the visible flag.
        /// </summary>
        public void EvaluateMenuItem()
        {
            if (FilterExpression != null)
            {
                try
                {
                    ExpressionEvaluator ev = ExpressionManagement.CreateExpressionEvaluator(FilterExpression, false);
                    TokenCollection tc = ev.ProcessEquation(FilterExpression.UIExpression);
                    double result = 1;
                    // An empty token list leaves the result at 1, so an item with a blank filter
                    // is shown.
                    if (tc.Count > 0)
                        result = (double)ev.EvaluateExpression(tc);
                    // Any nonzero result shows the item, and only an exact zero hides it.
                    if (result == 0)
                        Visible = false;
                    else
                        Visible = true;
                }
                catch
                {
                    // An expression that fails to parse or evaluate hides the item.
                    Visible = false;
                }
            }
            else
                Visible = true;
        }

        /// <summary>
        /// Called when [serialization started].
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public override void SerializationStarted(EntityDataSerializer serializer)
        {
            base.SerializationStarted(serializer);
            // The packing is done only for formats other than the PVC serializer.
            if (serializer.Format != SerializerFormats.ConfigToolFormat)
            {
                var msg = FindSelectedStyle();
                var md = MenuData;
                // Style positions are packed into MenuItemData: the selected style index goes in
                // the low byte and the unselected index in the next byte. For example, selected 2
                // and unselected 1 give 0x0102. A missing style has index -1, which the byte cast
                // turns into 255.
                byte item = (byte)md.MenuStyles.IndexOf(msg);
                MenuItemData = item;
                msg = FindUnselectedStyle();
                item = (byte)md.MenuStyles.IndexOf(msg);
                MenuItemData |= (item << 8);
            }
        }
    }
}
