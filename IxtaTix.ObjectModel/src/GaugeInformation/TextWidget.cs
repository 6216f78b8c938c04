/*
 * Models a text widget that can be bound to a list column, and through IListBinding it offers
 * string binding but not numeric binding. When a ListBinding is set, drawing-primitive generation
 * marks each text primitive for programmed, non-numeric text. It also attaches to every primitive
 * a list-data animator built from the binding's list name, column offset, column type, offsets and
 * rows per page. Export and import run the base class first and then the binding, when one is
 * present.
 */
using IxtaTix.ObjectModel.Framework;
using System.Collections.Generic;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class TextWidget : TextWidgetBase, IListBinding
    {

        /// <summary>
        /// These are explicit interface members, so they can be reached only through an
        /// IListBinding reference.
        /// </summary>
        bool IListBinding.SupportsNumericBinding => false;

        bool IListBinding.SupportsStringBinding => true;

        public ListBinding? ListBinding
        {
            get
            {
                return GetValue<ListBinding>(ListBindingProperty);
            }
            set
            {
                SetValue(ListBindingProperty, value);
            }
        }

        public TextWidget() : base()
        {
            
        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            // Without a binding, the primitives produced by the base class are left untouched.
            if (ListBinding is not null)
            {
                // The animator is added to every primitive, not only to text primitives, and each
                // primitive gets its own animator instance.
                foreach (var prim in Primitives)
                {
                    if (prim is TextPrimitive textPrim)
                    {
                        textPrim.ProgrammingText = true;
                        textPrim.NumericOnly = false;
                    }
                    var listAnimator = new TextScreenListDataAnimator()
                    {
                        ListName = ListBinding.ListName,
                        ListColumn = ListBinding.GetListColumnOffset(),
                        ListColumnType = ListBinding.ListColumnType,
                        Offset = ListBinding.Offset,
                        RelativeOffset = ListBinding.RelativeOffset,
                        RowsOnPage = ListBinding.RowsOnPage
                    };
                    prim.Animators.Add(listAnimator);
                }
            }
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);
            // The null-conditional call makes the binding step a no-op for an unbound widget, and
            // the same holds for import below.
            this.ListBinding?.PrepareForExport(package, validationitems);
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            this.ListBinding?.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }

        public static readonly EntityClass TextWidgetClass = new EntityClass("TextWidget");
        /// <summary>
        /// Saved only in the ConfigToolFormat (XML); shown under the advanced group in the designer.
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
    }
}
