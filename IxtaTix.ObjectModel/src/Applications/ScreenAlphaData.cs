/*
 * Describes an opacity animation on one screen object: a start value, an end value and an alpha
 * expression, on top of the timing and target settings inherited from ScreenAnimationBase. Each
 * value is read and written through GetValue/SetValue, keyed by the static property descriptors.
 * ToString looks up ScreenObjectId in the current configuration's screen object list to build a
 * one-line summary.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications
{
    public class ScreenAlphaData : ScreenAnimationBase, IExpressionConstants
    {
        #region Fields

        public static readonly EntityClass ScreenAlphaDataClass = new EntityClass(nameof(ScreenAlphaData));
        public static readonly EntityProperty StartAlphaProperty = new EntityProperty(202, "StartAlpha");

        /// <summary>
        /// The help text tells the user the range is 0 to 100, but nothing in this class enforces
        /// it. The fixed size of 128 is the same one every expression property in these animation
        /// classes uses.
        /// </summary>
        public static readonly ExpressionEntityProperty AlphaExpressionProperty = new ExpressionEntityProperty(204, "AlphaExpression")
        {
            Label = "Alpha Expression",
            Group = "Expression Values",
            HelpText = "Valid values are 0 (transparent) to 100 (opaque).",
            FixedSizeProperty = 128
        };
        
        public static readonly EntityProperty EndAlphaProperty = new EntityProperty(203, "EndAlpha");

        #endregion

        #region Properties

        public float EndAlpha
        {
            get { return GetValue<float>(EndAlphaProperty); }
            set { SetValue(EndAlphaProperty, value); }
        }

        public Expression AlphaExpression
        {
            get { return GetValue<Expression>(AlphaExpressionProperty); }
            set { SetValue(AlphaExpressionProperty, value); }
        }

        public float StartAlpha
        {
            get { return GetValue<float>(StartAlphaProperty); }
            set { SetValue(StartAlphaProperty, value); }
        }

        #endregion

        #region Overrides of Object

        /// <inheritdoc />
        public override string ToString()
        {
            // When no screen object matches ScreenObjectId, the result is "(Data Not Found)".
            // Otherwise the summary ends with Time in ms when UseTime is set, or with Recurrance
            // steps when it is not. With the base defaults this gives something like
            // (<identifier>, <expression text>, 500 ms).
            var obj = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.FindByKeyValue(ScreenObjectId);

            if (obj is not null)
            {
                if (UseTime)
                {
                    return $"({obj.IdentifierValue}, {AlphaExpression.UIExpression}, {Time} ms)";
                }
                else
                {
                    return $"({obj.IdentifierValue}, {AlphaExpression.UIExpression}, {Recurrance} steps)";
                }
            }
            else
            {
                return "(Data Not Found)";
            }
        }

        #endregion

        #region Constructors and Initialize/Destruction

        public ScreenAlphaData()
        {
            // Gives a new instance a non-null AlphaExpression, so that ToString can read
            // UIExpression without a prior assignment.
            AlphaExpression = new Expression();
        }

        #endregion
    }
}
