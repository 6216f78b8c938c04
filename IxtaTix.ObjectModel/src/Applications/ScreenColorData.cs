/*
 * Describes a color animation on one screen object: which color of the object is targeted, plus a
 * start and an end color, together with the timing inherited from ScreenAnimationBase. Unlike the
 * other animation entities here, it has no expression property. The editor hook adds a drop-down
 * for ColorType and then applies the base class filtering. ToString summarizes the target, both
 * colors and the duration or step count.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;
using System.Drawing;

namespace IxtaTix.ObjectModel.Applications
{
    public class ScreenColorData : ScreenAnimationBase, IExpressionConstants
    {
        #region Fields

        public static readonly EntityClass ScreenColorDataClass = new EntityClass(nameof(ScreenColorData));
        /// <summary>
        /// ColorType has no DisplayOrdinal, unlike StartColor (1) and EndColor (2), which share its
        /// "Color Settings" group.
        /// </summary>
        public static readonly EntityProperty ColorTypeProperty = new EntityProperty(203, "ColorType")
        {
            Group = "Color Settings",
            Label = "Color Type"
        };
        
        public static readonly EntityProperty StartColorProperty = new EntityProperty(204, "StartColor")
        {
            DisplayOrdinal = 1,
            Group = "Color Settings",
            Label = "Start Color"
        };

        public static readonly EntityProperty EndColorProperty = new EntityProperty(205, "EndColor")
        {
            DisplayOrdinal = 2,
            Group = "Color Settings",
            Label = "End Color"
        };

        #endregion

        #region Properties

        public ScreenColorType ColorType
        {
            get { return GetValue<ScreenColorType>(ColorTypeProperty); }
            set { SetValue(ColorTypeProperty, value); }
        }

        public Color EndColor
        {
            get { return GetValue<Color>(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }

        public Color StartColor
        {
            get { return GetValue<Color>(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        #endregion

        #region Methods
        /// <inheritdoc />
        protected override bool OnAddEditableProperty(PropertyEditInfo info)
        {
            // Offers the three ScreenColorType members, each labeled with its ToString text. The
            // base call that follows still applies the TotalCount, Script and Misc filtering, so
            // it can reject the entry.
            if (info.PropertyName == ColorTypeProperty.PropertyName)
            {
                info.Hyperlink = true;

                var temp = new ConfigListItemCollection
                {
                    { ScreenColorType.Stroke.ToString(), ScreenColorType.Stroke },
                    { ScreenColorType.FillStart.ToString(), ScreenColorType.FillStart },
                    { ScreenColorType.FillEnd.ToString(), ScreenColorType.FillEnd },
                };

                info.UpdateDropDownValues(temp);
            }

            return base.OnAddEditableProperty(info);
        }

        #endregion
        
        #region Overrides of Object

        /// <inheritdoc />
        public override string ToString()
        {
            // The colors print through Color.ToString; the defaults appear as Color [White] and
            // Color [Black]. They are followed by Time ms or Recurrance steps, depending on
            // UseTime.
            var obj = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenObjectList.FindByKeyValue(ScreenObjectId);

            if (obj is not null)
            {
                if (UseTime)
                {
                    return $"({obj.IdentifierValue}, {StartColor.ToString()}, {EndColor.ToString()}, {Time} ms)";
                }
                else
                {
                    return $"({obj.IdentifierValue}, {StartColor.ToString()}, {EndColor.ToString()}, {Recurrance} steps)";
                }
            }
            else
            {
                return "(Data Not Found)";
            }
        }

        #endregion

        #region Constructors and Initialize/Destruction

        public ScreenColorData()
        {
            // New entries animate from white to black until the user changes the colors.
            StartColor = Color.White;
            EndColor = Color.Black;
        }

        #endregion
    }
}
