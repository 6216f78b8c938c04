/*
 * Describes a rotation of one screen object with a start value, an end value and a rotation
 * expression, plus the timing shared through ScreenAnimationBase. ToString resolves the target in
 * the current configuration's screen object list. It prints the target's identifier, the
 * expression's UIExpression and either the duration in ms or the step count.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class ScreenRotationData : ScreenAnimationBase, IExpressionConstants
    {
        #region Fields

        public static readonly EntityClass ScreenPositonDataClass = new EntityClass(nameof(ScreenRotationData));
        /// <summary>
        /// Start and end use ids 202 and 203 and the expression uses 204, the same numbering as
        /// ScreenAlphaData.
        /// </summary>
        public static readonly EntityProperty StartRotationProperty = new EntityProperty(202, "StartRotation");

        public static readonly ExpressionEntityProperty RotationExpressionProperty = new ExpressionEntityProperty(204, "RotationExpression")
        {
            Label = "Rotation Expression",
            Group = "Expression Values",
            FixedSizeProperty = 128
        };
        
        public static readonly EntityProperty EndRotationProperty = new EntityProperty(203, "EndRotation");

        #endregion

        #region Properties

        public float StartRotation
        {
            get { return GetValue<float>(StartRotationProperty); }
            set { SetValue(StartRotationProperty, value); }
        }

        public Expression RotationExpression
        {
            get { return GetValue<Expression>(RotationExpressionProperty); }
            set { SetValue(RotationExpressionProperty, value); }
        }

        public float EndRotation
        {
            get { return GetValue<float>(EndRotationProperty); }
            set { SetValue(EndRotationProperty, value); }
        }

        #endregion

        #region Overrides of Object

        /// <inheritdoc />
        public override string ToString()
        {
            // Returns "(Data Not Found)" when no screen object matches ScreenObjectId. Otherwise
            // UseTime picks the "ms" form or the "steps" form.
            var obj = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.FindByKeyValue(ScreenObjectId);

            if (obj is not null)
            {
                if (UseTime)
                {
                    return $"({obj.IdentifierValue}, {RotationExpression.UIExpression}, {Time} ms)";
                }
                else
                {
                    return $"({obj.IdentifierValue}, {RotationExpression.UIExpression}, {Recurrance} steps)";
                }
            }
            else
            {
                return "(Data Not Found)";
            }
        }

        #endregion

        #region Constructors and Initialize/Destruction

        public ScreenRotationData()
        {
            // Makes sure RotationExpression is non-null on a new instance, so ToString can read
            // its UIExpression.
            RotationExpression = new Expression();
        }

        #endregion
    }
}
