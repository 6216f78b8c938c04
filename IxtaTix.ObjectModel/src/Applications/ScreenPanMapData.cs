/*
 * Holds the data for a map-pan action: a pan type and two expressions, one for X and one for Y.
 * The constructor creates both Expression objects, and ToString later reads their Equation text.
 * OnAddEditableProperty supplies the drop-down choices the editor offers for PanType.
 */
using System;
using System.Xml.Linq;
using System.Xml.Serialization;

using IxtaTix.ObjectModel.Programming;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public class ScreenPanMapData : ApplicationDataBase
    {
        public static readonly EntityClass ScreenPanMapDataClass = new EntityClass("ScreenPanMapData");

        /// <summary>
        /// X and Y use ExpressionEntityProperty descriptors in the Expression Values group, each
        /// with a fixed size of 128. PanType is an ordinary descriptor in the Options group.
        /// </summary>
        public static readonly ExpressionEntityProperty XExpressionProperty = new ExpressionEntityProperty(207, "XExpression") { Label = "X Expression", Group = "Expression Values", FixedSizeProperty = 128 };
        public static readonly ExpressionEntityProperty YExpressionProperty = new ExpressionEntityProperty(208, "YExpression") { Label = "Y Expression", Group = "Expression Values", FixedSizeProperty = 128 };
        public static readonly EntityProperty PanTypeProperty = new EntityProperty(205, "PanType") { Group = "Options", Label = "Pan Type" };

        public int PanType
        {
            get { return GetValue<int>(ScreenPanMapData.PanTypeProperty); }
            set { SetValue(ScreenPanMapData.PanTypeProperty, value); }
        }

        public Expression XExpression
        {
            get { return GetValue<Expression>(ScreenPanMapData.XExpressionProperty); }
            set { SetValue(ScreenPanMapData.XExpressionProperty, value); }
        }

        public Expression YExpression
        {
            get { return GetValue<Expression>(ScreenPanMapData.YExpressionProperty); }
            set { SetValue(ScreenPanMapData.YExpressionProperty, value); }
        }

        public ScreenPanMapData()
        {
            this.XExpression = new Expression();
            this.YExpression = new Expression();
        }

        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // The property is matched by name. When the editor adds PanType, its drop-down gets
            // three entries whose values are PanTypeDefinition members cast to int, because
            // PanType is stored as an int.
            if (info.PropertyName == ScreenPanMapData.PanTypeProperty.PropertyName)
            {
                var itemList = new ConfigListItemCollection();
                itemList.Add(new ConfigListItem("PixelsOffset", (int)PanTypeDefinition.PixelsOffset));
                itemList.Add(new ConfigListItem("PixelsDirect", (int)PanTypeDefinition.PixelsDirect));
                itemList.Add(new ConfigListItem("DegreesDirect", (int)PanTypeDefinition.DegreesDirect));
                info.UpdateDropDownValues(itemList);
            }
            // The base call runs for every property, including PanType after its list has been
            // set, and its result is what gets returned.
            return base.OnAddEditableProperty(info);
        }

        //Helper to get the description of the macro
        public override string ToString()
        {
            // With equations x+10 and y, the result is (ScreenPanMapData x+10, y).
            return string.Format("(ScreenPanMapData {0}, {1})", XExpression.Equation, YExpression.Equation);
        }
    }
}
