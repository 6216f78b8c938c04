/*
 * Describes a move of one screen object in X and Y. It holds start and end coordinates and one
 * expression per axis, on top of the timing in ScreenAnimationBase. Every value goes through the
 * entity property store by its descriptor. ToString looks up the target object in the current
 * configuration and shows its identifier, the UIExpression text of both expressions, and either
 * the duration or the step count.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class ScreenPositionData : ScreenAnimationBase, IExpressionConstants
    {
        #region Fields

        public static readonly EntityClass ScreenPositionDataClass = new EntityClass(nameof(ScreenPositionData));
        /// <summary>
        /// The property ids 203 to 208 used here lie above the 100 to 108 used by
        /// ScreenAnimationBase, so no property of this class shares an id with a base property.
        /// </summary>
        public static readonly EntityProperty StartXProperty = new EntityProperty(203, "StartX");
        public static readonly EntityProperty StartYProperty = new EntityProperty(204, "StartY");

        /// <summary>
        /// Both axis expressions use the same fixed size of 128 and the same "Expression Values"
        /// group, which places them in one editor group.
        /// </summary>
        public static readonly ExpressionEntityProperty XExpressionProperty = new ExpressionEntityProperty(207, "XExpression")
        {
            Label = "X Expression",
            Group = "Expression Values",
            FixedSizeProperty = 128
        };

        public static readonly ExpressionEntityProperty YExpressionProperty = new ExpressionEntityProperty(208, "YExpression")
        {
            Label = "Y Expression",
            Group = "Expression Values",
            FixedSizeProperty = 128
        };

        /// <summary>
        /// The plain start and end coordinates carry no label or group metadata, unlike the two
        /// expressions.
        /// </summary>
        public static readonly EntityProperty EndXProperty = new EntityProperty(205, "EndX");
        public static readonly EntityProperty EndYProperty = new EntityProperty(206, "EndY");
                
        #endregion

        #region Properties

        public float StartX
        {
            get { return GetValue<float>(StartXProperty); }
            set { SetValue(StartXProperty, value); }
        }

        public float StartY
        {
            get { return GetValue<float>(StartYProperty); }
            set { SetValue(StartYProperty, value); }
        }

        public Expression XExpression
        {
            get { return GetValue<Expression>(XExpressionProperty); }
            set { SetValue(XExpressionProperty, value); }
        }

        public Expression YExpression
        {
            get { return GetValue<Expression>(YExpressionProperty); }
            set { SetValue(YExpressionProperty, value); }
        }

        public float EndX
        {
            get { return GetValue<float>(EndXProperty); }
            set { SetValue(EndXProperty, value); }
        }

        public float EndY
        {
            get { return GetValue<float>(EndYProperty); }
            set { SetValue(EndYProperty, value); }
        }

        #endregion

        #region Overrides of Object

        /// <inheritdoc />
        public override string ToString()
        {
            // Reads XExpression and YExpression directly and relies on the constructor having set
            // both. With the default timing, the result looks like (<identifier>, <x text>, <y
            // text>, 500 ms).
            var obj = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.FindByKeyValue(ScreenObjectId);
            
            if(obj is not null)
            {
                if (UseTime)
                {
                    return $"({obj.IdentifierValue}, {XExpression.UIExpression}, {YExpression.UIExpression}, {Time} ms)";
                }
                else
                {
                    return $"({obj.IdentifierValue}, {XExpression.UIExpression}, {YExpression.UIExpression}, {Recurrance} steps)";
                }
            }
            else
            {
                return "(Data Not Found)";
            }
        }

        #endregion

        #region Constructors and Initialize/Destruction

        public ScreenPositionData()
        {
            // A new instance gets two non-null expressions, so ToString can read their
            // UIExpression text at once.
            XExpression = new Expression();
            YExpression = new Expression();
        }

        #endregion
    }
}
