/*
 * Extends the text gauge with an optional list binding. When a binding is set, every generated
 * primitive that carries a TextScreenAnimator also gets a TextScreenListDataAnimator filled from
 * that binding. Export and import do the base work first and then pass through to the binding.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class TextGauge : TextGaugeBase, IListBinding
    {
        /// <summary>
        /// Declares that this gauge accepts numeric list binding but not string binding.
        /// </summary>
        bool IListBinding.SupportsNumericBinding => true;
        bool IListBinding.SupportsStringBinding => false;

        public ListBinding ListBinding
        {
            get { return GetValue<ListBinding>(ListBindingProperty); }
            set { SetValue(ListBindingProperty, value); }
        }


        public TextGauge()
        {

        }

        public override void OnGenerateDrawingPrimitives(DrawingMode modes, int currentFrame)
        {
            base.OnGenerateDrawingPrimitives(modes, currentFrame);
            // if we have a list binding we need to hand some information into the text primitives
            if (ListBinding != null)
            {
                // Runs after the base call, so the loop sees the primitives the base has just
                // generated.
                foreach (ScreenPrimitive child in Primitives)
                {
                    // The match is on the exact runtime type, so a primitive whose animators are
                    // only subclasses of TextScreenAnimator gets no list animator.
                    if (child.Animators.Count(x => x.GetType() == typeof(TextScreenAnimator)) > 0)
                    {
                        // The new animator takes the binding's list name, column offset and type,
                        // offset, relative offset and rows per page. It is added next to the
                        // existing text animator rather than replacing it.
                        TextScreenListDataAnimator newanimator = new()
                        {
                            ListName = ListBinding.ListName,
                            ListColumn = ListBinding.GetListColumnOffset(),
                            ListColumnType = ListBinding.ListColumnType,
                            Offset = ListBinding.Offset,
                            RelativeOffset = ListBinding.RelativeOffset,
                            RowsOnPage = ListBinding.RowsOnPage,
                        };

                        child.Animators.Add(newanimator);
                    }
                }
            }
        }

        public override void PrepareForExport(ExportPackage package, ValidationItemCollection validationitems)
        {
            base.PrepareForExport(package, validationitems);
            // With no binding, both export and import reduce to the base call; otherwise the
            // binding receives the same arguments after the base has run.
            ListBinding?.PrepareForExport(package, validationitems);
        }

        public override void ImportItem(ExportPackage package, ExportImportItem exportItem, List<EntityBase> reprocessItems, Dictionary<string, string> nameShifts)
        {
            base.ImportItem(package, exportItem, reprocessItems, nameShifts);
            ListBinding?.ImportItem(package, exportItem, reprocessItems, nameShifts);
        }

        /// <summary>
        /// Property id 400. It is marked advanced, ordered first in the Advanced Features group,
        /// and saved in both the config tool and large device serializer formats.
        /// </summary>
        public static readonly EntityProperty ListBindingProperty = new(400, "ListBinding")
        {
            IsAdvanced = true,
            DisplayOrdinal = 1,
            Label = "List Binding",
            Group = "Advanced Features",
            HelpText = "Bind this control to a list item.",
            SerializationType = SerializerFormats.ConfigToolFormat | SerializerFormats.LargeDeviceFormat,
        };
        public static readonly EntityClass TextGaugeClass = new("TextGauge");

    }
}
