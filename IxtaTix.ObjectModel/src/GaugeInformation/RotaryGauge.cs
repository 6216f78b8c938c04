/*
 * Declares a rotary gauge entity class on top of RotaryGaugeBase and adds nothing else.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.GaugeInformation
{
    public class RotaryGauge : RotaryGaugeBase
    {
        public static readonly EntityClass RotaryGaugeClass = new EntityClass("RotaryGauge");
    }
}
