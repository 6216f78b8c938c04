/*
 * A positioned screen object that holds child objects, paints an optional day or night background
 * behind them and can arrange them in rows. During drawing it suspends change notification and
 * undo tracking, adds its background rectangle, lets each child generate its own primitives and
 * then, if flow layout is on, rewrites the children's X and Y. Validation, font gathering, export
 * and import run on the container first and then pass down to each child, so nested containers are
 * handled recursively. UpdateChildren swaps in deep copies of another child set and keeps a
 * snapshot of the first set it replaced. The editor hides several properties and adds promoted
 * child properties through ISupportsPropertyPromotion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using IxtaTix.Core;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Properties;

namespace IxtaTix.ObjectModel.GaugeInformation;

[Serializable]
public class ContainerWidget : PositionedObject, IScreenObjectContainer, IScreenDesignerBackground, ISupportsPropertyPromotion
{
#region Class variables

    /// <summary>
    /// Base for this class's property ids; each property below adds an offset, so ChildrenProperty
    /// is 301 and VerticalFlowLayoutProperty is 312.
    /// </summary>
    public const int ContainerWidgetProperties = 300;
    
    public static readonly EntityClass ContainerWidgetClass =
            new( nameof( ContainerWidget ) );

    public static readonly EntityProperty ChildrenProperty =
            new( ContainerWidgetProperties + 1, nameof( Children ) ) 
            { 
                Label = "Container Editor", 
                Group = "Advanced Features", 
                HelpText = "Edit the container widget contents"
            };

    /// <summary>
    /// These redirect to the width and height properties so that they serialize in the large
    /// device format.
    /// </summary>
    public static readonly EntityRedirectProperty OverrideWidthProperty =
        new ( ContainerWidgetProperties + 2, WidthProperty )
        {
            SerializationType = SerializerFormats.LargeDeviceFormat,           
        };

    public static readonly EntityRedirectProperty OverrideHeightProperty =
        new (ContainerWidgetProperties + 3, HeightProperty )
        {
            SerializationType = SerializerFormats.LargeDeviceFormat  
        };

    public static readonly EntityProperty BackGroundColorDayProperty =
        new( ContainerWidgetProperties + 6, nameof( BackGroundColor_Day ), "Day", "Background" )
        {
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
            HelpText = "Color of the background when Day/Night is set to Day"
        };

    public static readonly EntityProperty BackGroundColorNightProperty =
        new( ContainerWidgetProperties + 7, nameof( BackGroundColor_Night ), "Night", "Background" )
        {
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
            HelpText = "Color of the background when Day/Night is set to Night"
        };

    /// <summary>
    /// Promoters, IsRootToolboxGroup and the width and height redirects are filtered out in
    /// OnAddEditableProperty, so they serialize but are not shown as ordinary editable properties.
    /// </summary>
    public static readonly EntityProperty PromotersProperty =
        new(ContainerWidgetProperties + 8, nameof(Promoters), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public static readonly EntityProperty IsRootToolboxGroupProperty =
        new(ContainerWidgetProperties + 9, nameof(IsRootToolboxGroup), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat);

    public static readonly EntityProperty ClipProperty =
            new( ContainerWidgetProperties + 10, nameof( Clip ), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat )
            {
                Group = "Advanced Features", 
                HelpText = "Set to true to prevent drawing outside the bounds of the container."
            };

    public static readonly EntityProperty HorizontalFlowLayoutProperty =
        new( ContainerWidgetProperties + 11, nameof( HorizontalFlowLayout ), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat ) 
        { 
            Group = "Advanced Features",
            HelpText = "Set horizontal flow layout style for this container.  Causes children to be aligned against edge.",
            Label = "Horizontal Flow"
        };

    public static readonly EntityProperty VerticalFlowLayoutProperty =
        new( ContainerWidgetProperties + 12, nameof( VerticalFlowLayout ), SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat | SerializerFormats.SmallDeviceFormat ) 
        { 
            Group = "Advanced Features",
            HelpText = "Set vertical flow layout style for this container.  Causes children to be aligned against edge.",
            Label = "Vertical Flow"
        };

    /// <summary>
    /// Foreground and Background build new empty collections on every call, so the result depends
    /// on what Primitives and Children hold at that moment.
    /// </summary>
    public bool IsEmpty => Foreground.Count() + Background.Count() + Primitives.Count() + Background.Count() + Children.Count() == 0;

    /// <summary>
    /// A new empty list is returned on each read, so anything added to it is lost.
    /// </summary>
    public IEnumerable<PositionedObject> Foreground => new List<PositionedObject>();

    #endregion

    #region Public methods

    /// <summary>
    /// Children and Promoters are set through their private setters here; a fresh container is 300
    /// by 300 with flow layout off and no override applied.
    /// </summary>
    public ContainerWidget()
    {
        HorizontalFlowLayout = Alignment.None;
        VerticalFlowLayout = Alignment.None;
        SupportsTouch = true;
        DisplayName = "Container Widget";
        Children = new EntityCollection<PositionedObject>();
        Promoters = new EntityCollection<EntityPropertyPromoter>();
        Height = 300;
        Width = 300;
        ContainerWidgetOverride = false;
    } // ContainerWidget

    /// <summary>
    /// Alpha 50 out of 255 makes this a mostly transparent tint of MediumOrchid.
    /// </summary>
    public Color EmptyColor => Color.FromArgb(50, Color.MediumOrchid);

    public Alignment HorizontalFlowLayout
    {
        get { return GetValue<Alignment>(HorizontalFlowLayoutProperty); }
        set { SetValue(HorizontalFlowLayoutProperty, value); }
    } // HorizontalFlowLayout

    public Alignment VerticalFlowLayout
    {
        get { return GetValue<Alignment>(VerticalFlowLayoutProperty); }
        set { SetValue(VerticalFlowLayoutProperty, value); }
    } // VerticalFlowLayout

    public override GripType GripType => GripType.All;

    /// <summary>
    /// Any negative dimension falls back to a 10 by 10 size; for example Width -5 and Height 40
    /// gives 10 by 10, while Width 0 and Height 40 is kept as 0 by 40.
    /// </summary>
    public DrawingSize DrawingSize
    {
        get
        {
            if (Width < 0 || Height < 0)
            {
                return new DrawingSize(10, 10);
            }
            else
            {
                return new DrawingSize(Width, Height);
            }
        }
    } // DrawingSize

    public List<PositionedObject> ChildrenOriginal { get; set; }

    /// <summary>
    /// The first call, while ContainerWidgetOverride is still false, saves deep copies of the
    /// current children into ChildrenOriginal; later calls keep that first snapshot because the
    /// flag is then true. The snapshot must be taken before Children is cleared. The incoming
    /// objects are never stored themselves, only deep copies of them, in the same order.
    /// </summary>
    public void UpdateChildren(EntityCollection<PositionedObject> children)
    {
        if (false == ContainerWidgetOverride)
        {
            if (ChildrenOriginal == null) ChildrenOriginal = new List<PositionedObject>();

            ChildrenOriginal.Clear();

            foreach (var child in Children)
            {
                var orig = child.CopyDeep<PositionedObject>(true, true);

                ChildrenOriginal.Add(orig);
            }
        }

        Children.Clear();

        foreach (var child in children)
        {
            var updated = child.CopyDeep<PositionedObject>(true, true);

            Children.Add(updated);
        }

        ContainerWidgetOverride = true;
    } // UpdateChildren

    public EntityCollection<PositionedObject> Children
    {
        get { return GetValue<EntityCollection<PositionedObject>>(ChildrenProperty); }
        private set { SetValue(ChildrenProperty, value); }
    }

    /// <summary>
    /// Like Foreground, this creates an empty collection on every read.
    /// </summary>
    public EntityCollection<PositionedObject> Background => new();

    public EntityCollection<EntityPropertyPromoter> Promoters
    {
        get { return GetValue<EntityCollection<EntityPropertyPromoter>>(PromotersProperty); }
        private set { SetValue(PromotersProperty, value); }
    }

    public override string DisplayName
    {
        get
        {
            return base.DisplayName;
        }

        set
        {
            base.DisplayName = value;
        } // set
    }

    public bool IsRootToolboxGroup
    {
		get { return GetValue<bool>(IsRootToolboxGroupProperty); }
		set { SetValue(IsRootToolboxGroupProperty, value); }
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

    /// <summary>
    /// Reports "Toolbox Group" only when the parent is a PageViewConfiguration whose ToolboxGroups
    /// contains this instance; any other parent, or none, gives "Container Widget".
    /// </summary>
    public override string TypeDescription
    {
        get
        {
            if (Parent is PageViewConfiguration pageView)
            {
                if (pageView.ToolboxGroups.Contains(this))
                {
                    return "Toolbox Group";
                }
            }

            return "Container Widget";
        } // get
    }

    public override Image Icon => Resources.bricks;
    
    public bool Clip
    {
        get { return GetValue<bool>(ClipProperty); }
        set { SetValue(ClipProperty, value); }
    }

    public bool ContainerWidgetOverride { get; set; }

    public string ContainerWidgetKey {  get; set; }

    /// <summary>
    /// Built straight from X, Y, Width and Height, so unlike DrawingSize a negative size is passed
    /// through unchanged.
    /// </summary>
    public override Rectangle Bounds
    {
        get { return new Rectangle(X, Y, Width, Height); }
    } // Bounds

    public override void SetBounds(int width, int height)
    {
        Height = height;
        Width = width;
    } // SetBounds

    /// <summary>
    /// Drawing here changes child properties (text alignment and, with flow layout, X and Y), so
    /// change notification and undo tracking are suspended first and their earlier values restored
    /// at the end, which keeps layout from being recorded as user edits.
    /// </summary>
    public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
    {
        base.OnGenerateDrawingPrimitives(modes, currentFrame);
        var storedSuspend = EntityBase.SuspendChangeNotification;

        EntityBase.SuspendChangeNotification = true;

        var undoManager = FindUndoManager();
        var storedUndoSuspend = false;

        if (undoManager != null && undoManager.UndoManager != null)
        {
            storedUndoSuspend = undoManager?.UndoManager?.SuspendUndoTracking ?? false;
            undoManager.UndoManager.SuspendUndoTracking = true;
        }

        // The day or night color is chosen from the drawing modes; when its alpha is 0 the
        // background rectangle is left out, so a fully transparent color draws nothing.
        var fillColor = ScreenObject.GetColor(modes, BackGroundColor_Day, BackGroundColor_Night);

        var rect = new RectanglePrimitive
        {
            DrawingMode = modes,
            Width = Width,
            Height = Height,
            PenColor = Color.Transparent,
            PenWidth = 0,
            FillColorEnd = fillColor,
            FillColorBegin = fillColor
        };

        if (rect.FillColorBegin.A > 0)
        {
            Primitives.Add(rect);
        }

        // With horizontal flow on, every text widget or text gauge child is forced to left text
        // alignment; the check before each assignment avoids setting a value that is already Left.
        if (HorizontalFlowLayout != Alignment.None)
        {
            foreach (var child in Children.ToArray())
            {
                if (child is TextWidgetBase text)
                {
                    if (text.HorizontalTextAlignment != Alignment.Left)
                    {
                        text.HorizontalTextAlignment = Alignment.Left;
                    }
                }

                if (child is TextGaugeBase tgauge)
                {
                    if (tgauge.HorizontalTextAlignment != Alignment.Left)
                    {
                        tgauge.HorizontalTextAlignment = Alignment.Left;
                    }
                }
            }
        }

        // ToArray iterates over a copy of the collection, so children can generate primitives
        // without enumerating the live collection.
        foreach (var child in Children.ToArray())
        {
            child.GenerateDrawingPrimitives(modes, currentFrame);
        }

        // Vertical flow is applied inside PositionFlowItems, so it has no effect while
        // HorizontalFlowLayout is None. Positions are set after the children's primitives are
        // generated.
        if (HorizontalFlowLayout != Alignment.None)
        {
            PositionFlowItems();
        }

        EntityBase.SuspendChangeNotification = storedSuspend;

        if (undoManager != null && undoManager.UndoManager != null)
        {
            undoManager.UndoManager.SuspendUndoTracking = storedUndoSuspend;
        }
    }

    /// <summary>
    /// Packs visible children into rows left to right, starting a new row when adding the next
    /// child would make the row width reach or pass the container width. Example, width 100 and
    /// children 40x10, 40x20, 40x15 with Left: the first two form a row at X 0 and 40, Y Height-20;
    /// the third wraps to X 0, Y Height-35, and heightUsed ends at 35.
    /// </summary>
    private void PositionFlowItems()
    {
        var InUseWidth = this.Width;
        var InUseHeight = this.Height;

        var heightUsedInSet = 0;

        // Keyed by child, so the same object appearing twice among the visible children would make
        // Add throw.
        Dictionary<PositionedObject, System.Drawing.Size> CurrentChildSet = new();

        var currentSetWidth = 0;

        int XPos = 0;
        int YPos = InUseHeight;

        int heightUsed = 0;

        foreach( var child in Children.Where( x => x.SimulationVisible ) )
        {
            var childSize = child.GetDrawingSize();

            // The test uses >=, so two 50-wide children in a 100-wide container go on separate
            // rows. A first child that is itself too wide flushes an empty row, which moves
            // nothing and adds no height.
            if ((currentSetWidth + childSize.Width) >= InUseWidth)
            {
                foreach (var el in CurrentChildSet)
                {
                    if (HorizontalFlowLayout == Alignment.Left)
                    {
                        el.Key.X = XPos;
                    }
                    else if (HorizontalFlowLayout == Alignment.Center)
                    {
                        // Centers the row using its total width; with width 100 and a row 80 wide,
                        // the offset is (100-80)/2 = 10, so children land at X 10 and 50.
                        el.Key.X = XPos + (InUseWidth - currentSetWidth) / 2;
                    }
                    else if (HorizontalFlowLayout == Alignment.Right)
                    {
                        el.Key.X = XPos + (InUseWidth - currentSetWidth);
                    }

                    // Every child in a row gets the same Y, measured down from YPos by the tallest
                    // child in that row, so shorter children share the row's baseline at that Y.
                    el.Key.Y = YPos - heightUsedInSet;

                    XPos += el.Value.Width;
                }

                // YPos moves past the row just placed, so the next row sits directly beyond it
                // with no spacing.
                heightUsed += heightUsedInSet;
                YPos -= heightUsedInSet;

                XPos = 0;
                heightUsedInSet = 0;
                currentSetWidth = 0;
                CurrentChildSet.Clear();
            }

            CurrentChildSet.Add(child, childSize);

            currentSetWidth += childSize.Width;
            heightUsedInSet = Math.Max(heightUsedInSet, childSize.Height);
        }

        // The last row is still pending after the loop, so its height is added here and it is
        // placed by the loop below using the same rules as a full row.
        if (CurrentChildSet.Count > 0)
        {
            heightUsed += heightUsedInSet;
        }

        foreach( var el in CurrentChildSet )
        {
            if (HorizontalFlowLayout == Alignment.Left)
            {
                el.Key.X = XPos;
            }
            else if (HorizontalFlowLayout == Alignment.Center)
            {
                el.Key.X = XPos + (InUseWidth - currentSetWidth) / 2;
            }
            else if (HorizontalFlowLayout == Alignment.Right)
            {
                el.Key.X = XPos + (InUseWidth - currentSetWidth);
            }

            el.Key.Y = YPos - heightUsedInSet;

            XPos += el.Value.Width;
        }

        // Rows are already packed against the bottom, so these branches shift every child upward.
        // For Top, nothing moves. Children hidden from simulation are not shifted.
        if (VerticalFlowLayout == Alignment.Center)
        {
            // Each half is divided separately with integer division; Height 100 and heightUsed 35
            // give 50 - 17 = 33, so every visible child's Y drops by 33.
            var yDistance = Height/2-heightUsed/2;

            foreach( var child in Children.Where( x => x.SimulationVisible ) )
            {
                child.Y -= yDistance;
            }
        }
        else if (VerticalFlowLayout == Alignment.Bottom)
        {
            // With Height 100 and heightUsed 35, every visible child's Y drops by 65.
            int yDistance = InUseHeight - heightUsed;

            foreach (var child in Children.Where( x => x.SimulationVisible ))
            {
                child.Y -= yDistance;
            }
        }
    }


    #endregion
    #region Protected and private methods

    /// <summary>
    /// Returning false keeps a property out of the editor; otherwise the base class decides. A root
    /// toolbox group cannot have its display name edited.
    /// </summary>
    protected override bool OnAddEditableProperty(PropertyEditInfo info)
    {
        Arg.ValidateNotNull(nameof(info), info);

        if (IsRootToolboxGroup && info.PropertyName == DisplayNameProperty.PropertyName) return false;

        // The two flow properties get fixed drop-down choices; horizontal flow offers Left and
        // Right, vertical flow offers Top and Bottom, and both offer None and Center.
        if (info.PropertyName == HorizontalFlowLayoutProperty.PropertyName)
        {
            var listItems = new ConfigListItemCollection
            {
                new ConfigListItem( "Don't Flow Items", Alignment.None ),
                new ConfigListItem( "Center", Alignment.Center ),
                new ConfigListItem( "Left", Alignment.Left ),
                new ConfigListItem( "Right", Alignment.Right )
            };

            info.UpdateDropDownValues(listItems);
            info.Hyperlink = false;
        }

        if (info.PropertyName == VerticalFlowLayoutProperty.PropertyName)
        {
            var listItems = new ConfigListItemCollection
            {
                new ConfigListItem( "Don't Flow Items", Alignment.None ),
                new ConfigListItem( "Center", Alignment.Center ),
                new ConfigListItem( "Top", Alignment.Top ),
                new ConfigListItem( "Bottom", Alignment.Bottom )
            };

            info.UpdateDropDownValues(listItems);
            info.Hyperlink = false;
        }

        // On platforms whose serializer format includes the large device format, only the day color is
        // offered, and it is labelled simply "Color".
        if (ConfigurationService.CurrentConfiguration.HardwareDefinition.PlatformSerializerFormat.HasFlag(SerializerFormats.LargeDeviceFormat))
        {
            if (info.PropertyName == BackGroundColorNightProperty.PropertyName) return false;
            {
                if (info.PropertyName == BackGroundColorDayProperty.PropertyName)
                {
                    info.PropertyLabel = "Color";
                }
            }
        }

        // These are always hidden, whatever the platform or the toolbox group flag.
        if (info.PropertyName == IsRootToolboxGroupProperty.PropertyName) return false;
        if (info.PropertyName == PromotersProperty.PropertyName) return false;
        if (info.PropertyName == OverrideWidthProperty.PropertyName || info.PropertyName == OverrideHeightProperty.PropertyName) return false;

        return base.OnAddEditableProperty(info);
    }

    /// <summary>
    /// Promoted properties are built onto the base list after it is complete, so they follow the
    /// container's own editable properties.
    /// </summary>
    public override List<PropertyEditInfo> GetEditableProperties()
    {
        var ret = base.GetEditableProperties();

        EntityPropertyPromoter.BuildProperties(this, ret);

        return ret;
    }

    /// <summary>
    /// Promotion works across the direct children only, the same collection the editor sees.
    /// </summary>
    IEnumerable<EntityBase> ISupportsPropertyPromotion.PromotableChildren
    {
        get
        {
            return Children;
        }
    }

    /// <summary>
    /// Each child adds its own results into the shared collection after the container's base
    /// checks.
    /// </summary>
    protected override void OnValidate(ValidationItemCollection validationItems, CancellationTokenSource? cancellationTokenSource = null)
    {
        base.OnValidate(validationItems);

        foreach (var item in Children)
        {
            item.Validate(validationItems);
        }

        // Clipping is paired with a check for text widgets that scroll: if GatherEntities finds
        // any whose ScrollText is set, one warning is added for the container, not one per widget.
        if (Clip)
        {
            if (GatherEntities<TextWidgetBase>(false).FirstOrDefault(x => x.ScrollText) != null)
            {
                validationItems.Add(new ValidationError("Clipped containers can not contain scrolling text widgets.", "Container Widget", ErrorLevel.Warning, this));
            }
        }
    }

    /// <summary>
    /// Fonts from the container itself come first, then each child's, all gathered into the same
    /// list.
    /// </summary>
    public override void AddFonts(FontsList fonts)
    {
        base.AddFonts(fonts);

        foreach (var child in Children)
        {
            child.AddFonts(fonts);
        }
    }

    /// <summary>
    /// The base export runs before the children, and every child writes into the same package and
    /// validation collection.
    /// </summary>
    public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
    {
        base.PrepareForExport(package, validationitems);

        foreach (var child in Children)
        {
            child.PrepareForExport(package, validationitems);
        }
    }

    /// <summary>
    /// Children are imported after the base item using the same package, item, reprocess list and
    /// name shifts map, so name changes recorded during import are seen by every child.
    /// </summary>
    public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
    {
        base.ImportItem(package, exportItem, reprocessItems, nameShifts);

        foreach (var child in Children)
        {
            child.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }
    }

    #endregion
}
