/*
 * Stores a per-language text entry tagged with a SelectorID. The constructor creates the
 * StringInstanceSet and passes it to VerifyLanguages on the current culture configuration.
 * WidgetDisplayValueUIValue reads the text for the current language and shows a placeholder when
 * there is none.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class WidgetText : EntityBase
    {
        #region Static Definition

        public static readonly EntityClass WidgetTextClass = new EntityClass("WidgetText");
        public static readonly EntityProperty SelectorIDProperty = new EntityProperty(215, "SelectorID");
        public static readonly EntityProperty WidgetDisplayValueProperty = new EntityProperty(222, "WidgetDisplayValue");

        #endregion

        #region Non-visible Properties

        public int SelectorID
        {
            get { return GetValue<int>(SelectorIDProperty); }
            set { SetValue(SelectorIDProperty, value); }
        }

        #endregion

        #region Visible Properties

        public StringInstanceSet WidgetDisplayValue
        {
            get { return GetValue<StringInstanceSet>(WidgetDisplayValueProperty); }
            set { SetValue(WidgetDisplayValueProperty, value); }
        }

        public string WidgetDisplayValueUIValue
        {
            get
            {
                // Null and empty strings both give the (Empty) placeholder, so this property never
                // returns a blank.
                var val = WidgetDisplayValue.GetDisplayValue(CultureInformation.CultureConfiguration.CurrentLanguage);
                if (!string.IsNullOrEmpty(val))
                {
                    return val;
                }
                else
                {
                    return "(Empty)";
                }
            }
        }

        #endregion

        #region Constructor

        public WidgetText()
            : base()
        {
            SelectorID = 0;
            // The set is created before VerifyLanguages so that call has an object to work on, and
            // WidgetDisplayValueUIValue relies on it being present.
            WidgetDisplayValue = new StringInstanceSet();
            ConfigurationService.CurrentConfiguration.CultureConfiguration.VerifyLanguages(WidgetDisplayValue);
        }

        #endregion
    }
}
