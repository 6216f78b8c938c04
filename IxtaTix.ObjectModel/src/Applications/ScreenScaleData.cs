/*
 * Describes a scaling of one screen object along X and Y. It holds start and end scale factors and
 * one expression per axis, on top of the timing inherited from ScreenAnimationBase. Values are
 * kept in the entity property store by descriptor. ToString finds the target in the current
 * configuration's screen object list and reports its identifier, both expressions and the duration
 * or step count. The constructor creates the two expressions that ToString depends on.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class ScreenScaleData : ScreenAnimationBase, IExpressionConstants
    {
        #region Fields

        public static readonly EntityClass ScreenScaleDataClass = new EntityClass(nameof(ScreenScaleData));
        /// <summary>
        /// Uses the same id layout as ScreenPositionData: 203 and 204 for the start values, 205 and
        /// 206 for the end values, and 207 and 208 for the expressions.
        /// </summary>
        public static readonly EntityProperty StartScaleXProperty = new EntityProperty(203, "StartScaleX");
        public static readonly EntityProperty StartScaleYProperty = new EntityProperty(204, "StartScaleY");

        /// <summary>
        /// The X and Y scale expressions share the "Expression Values" group and the fixed size of
        /// 128 used by the other animation expressions.
        /// </summary>
        public static readonly ExpressionEntityProperty ScaleXExpressionProperty = new ExpressionEntityProperty(207, "ScaleXExpression")
        {
            Label = "Scale X Expression",
            Group = "Expression Values",
            FixedSizeProperty = 128
        };

        public static readonly ExpressionEntityProperty ScaleYExpressionProperty = new ExpressionEntityProperty(208, "ScaleYExpression")
        {
            Label = "Scale Y Expression",
            Group = "Expression Values",
            FixedSizeProperty = 128
        };

        /// <summary>
        /// The end scale values have no editor metadata, and this class assigns no defaults to
        /// them.
        /// </summary>
        public static readonly EntityProperty EndScaleXProperty = new EntityProperty(205, "EndScaleX");
        public static readonly EntityProperty EndScaleYProperty = new EntityProperty(206, "EndScaleY");

        #endregion

        #region Properties

        public float StartScaleX
        {
            get { return GetValue<float>(StartScaleXProperty); }
            set { SetValue(StartScaleXProperty, value); }
        }

        public float StartScaleY
        {
            get { return GetValue<float>(StartScaleYProperty); }
            set { SetValue(StartScaleYProperty, value); }
        }

        public Expression ScaleXExpression
        {
            get { return GetValue<Expression>(ScaleXExpressionProperty); }
            set { SetValue(ScaleXExpressionProperty, value); }
        }

        public Expression ScaleYExpression
        {
            get { return GetValue<Expression>(ScaleYExpressionProperty); }
            set { SetValue(ScaleYExpressionProperty, value); }
        }

        public float EndScaleX
        {
            get { return GetValue<float>(EndScaleXProperty); }
            set { SetValue(EndScaleXProperty, value); }
        }

        public float EndScaleY
        {
            get { return GetValue<float>(EndScaleYProperty); }
            set { SetValue(EndScaleYProperty, value); }
        }
        
        #endregion

        #region Overrides of Object

        /// <inheritdoc />
        public override string ToString()
        {
            // The result is (<identifier>, <scale X text>, <scale Y text>, <Time> ms) when UseTime
            // is true, and the same with "<Recurrance> steps" otherwise. If no screen object
            // matches ScreenObjectId, the result is "(Data Not Found)".
            var obj = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.FindByKeyValue(ScreenObjectId);

            if (obj is not null)
            {
                if (UseTime)
                {
                    return $"({obj.IdentifierValue}, {ScaleXExpression.UIExpression}, {ScaleYExpression.UIExpression}, {Time} ms)";
                }
                else
                {
                    return $"({obj.IdentifierValue}, {ScaleXExpression.UIExpression}, {ScaleYExpression.UIExpression}, {Recurrance} steps)";
                }
            }
            else
            {
                return "(Data Not Found)";
            }
        }

        #endregion

        #region Constructors and Initialize/Destruction

        public ScreenScaleData()
        {
            // Both scale expressions start as new Expression objects, so ToString can read
            // UIExpression on a new instance.
            ScaleXExpression = new Expression();
            ScaleYExpression = new Expression();
        }

        #endregion
    }
}
