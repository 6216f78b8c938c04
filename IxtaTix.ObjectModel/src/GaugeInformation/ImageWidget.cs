/*
 * Extends the shared image widget with a horizontal alignment setting and an optional list
 * binding, and reports through IListBinding that only string binding is supported.
 * OnGenerateDrawingPrimitives lets the base class build its image primitive first. It then copies
 * the alignment, the stretch flag and the widget size onto every image primitive and places each
 * one at 0,0. When a binding is set, it also attaches a list data animator built from that
 * binding. OnAddEditableProperty fills the alignment drop-down with three choices and then defers
 * to the base class, which decides which editors are shown.
 */
using System.Collections.Generic;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    /// <summary>
    /// Gauge Widget for Images
    /// </summary>
    public class ImageWidget : ImageWidgetBase, IListBinding
    {
        #region IListBinding Members

        /// <summary>
        /// This widget refuses numeric list binding; only string columns can be bound to it.
        /// </summary>
        bool IListBinding.SupportsNumericBinding { get { return false; } }
        bool IListBinding.SupportsStringBinding { get { return true; } }

        #endregion

        /// <summary>
        /// Used to find a data object.
        /// </summary>
        public static readonly EntityClass ImageWidgetClass = new EntityClass("ImageWidget");

        /// <summary>
        /// Set a list Binding for this field, if any.
        /// </summary>
        public static readonly EntityProperty ListBindingProperty = new EntityProperty(400, "ListBinding")
        {
            IsAdvanced = true,
            DisplayOrdinal = 1,
            Label = "List Binding",
            Group = "Advanced Features",
            HelpText = "Bind this control to a list item.",
            SerializationType = SerializerFormats.ConfigToolFormat
        };

        /// <summary>
        /// Set a list Binding for this field, if any.
        /// </summary>
        public ListBinding ListBinding
        {
            get { return GetValue<ListBinding>(ListBindingProperty); }
            set { SetValue(ListBindingProperty, value, false); }
        }

        /// <summary>
        /// The horizontal alignment of the image.
        /// </summary>
        public static readonly EntityProperty HorizontalAlignmentProperty = new EntityProperty(401, "HorizontalAlignment")
        {
            IsAdvanced = true,
            DisplayOrdinal = 2,
            Label = "Horizontal Alignment",
            Group = "Advanced Features",
            HelpText = "Specify the horizontal alignment.",
            SerializationType = SerializerFormats.ConfigToolFormat
        };

        /// <summary>
        /// The horizontal alignment of the image.
        /// </summary>
        public Alignment HorizontalAlignment
        {
            get { return GetValue<Alignment>(HorizontalAlignmentProperty); }
            set { SetValue(HorizontalAlignmentProperty, value, false); }
        }

        public ImageWidget()
        {
            // A new widget starts left-aligned, and any later assignment to HorizontalAlignment
            // replaces this value.
            HorizontalAlignment = Alignment.Left;
        }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // A null info is rejected here, before the base class is called.
            if (info == null)
            {
                return false;
            }

            // The alignment editor's drop-down is replaced by three fixed entries, each labelled
            // with its enum name. The property is still passed to the base class afterwards, so
            // the base can hide it.
            if (info.PropertyName == HorizontalAlignmentProperty.PropertyName)
            {
                ConfigListItemCollection items = new ConfigListItemCollection
                {
                    new ConfigListItem(Alignment.Center.ToString(), Alignment.Center),
                    new ConfigListItem(Alignment.Left.ToString(), Alignment.Left),
                    new ConfigListItem(Alignment.Right.ToString(), Alignment.Right),
                };
                info.UpdateDropDownValues(items);
            }
            return base.OnAddEditableProperty(info);
        }

        /// <summary>
        /// Get the items you need to draw.
        /// </summary>
        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            // The base call runs first so that Primitives already holds the image primitive it
            // builds; the loop below then adjusts that primitive.
            base.OnGenerateDrawingPrimitives(modes, currentFrame);

            // Primitives that are not ImagePrimitive are skipped unchanged.
            foreach (var prim in Primitives)
            {
                var img = prim as ImagePrimitive;
                if (img != null)
                {
                    img.HorizontalAlignment = HorizontalAlignment;

                    // The primitive takes the widget's size here, replacing the image's pixel size
                    // that the base class recorded.
                    img.Stretch = StretchImage;
                    img.Width = Width;
                    img.Height = Height;

                    // Coordinates are set relative to the widget, which puts the image at its
                    // top-left corner.
                    img.X = img.Y = 0;
                    // Without a binding, the image keeps whatever the base class chose. With a
                    // binding, the animator copies the binding's list name, column offset, column
                    // type, offsets and rows-per-page values.
                    if (ListBinding != null)
                    {
                        ImageScreenListDataAnimator animator = new ImageScreenListDataAnimator()
                        {
                            ListName = ListBinding.ListName,
                            ListColumn = ListBinding.GetListColumnOffset(),
                            ListColumnType = ListBinding.ListColumnType,
                            Offset = ListBinding.Offset,
                            RelativeOffset = ListBinding.RelativeOffset,
                            RowsOnPage = ListBinding.RowsOnPage,
                        };
                        // The animator is attached to the image primitive itself, not to the
                        // widget.
                        prim.Animators.Add(animator);
                    }

                }
            }
        }

    }
}
