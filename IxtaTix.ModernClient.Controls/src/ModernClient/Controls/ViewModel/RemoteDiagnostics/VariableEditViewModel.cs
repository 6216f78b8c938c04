/*
 * Supplies the shared value editor with the device's numeric variables. GetInfos labels each key
 * with its name and unit, ReadValues turns the numbers from one GetVariable request into strings,
 * and WriteValue parses one string back into a number before sending SetVariable.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    /// <summary>
    /// The Variables tab: the device's variables (VariableInfoList) read with GetVariable and edited with
    /// SetVariable. Values are shown and entered in the invariant culture.
    /// </summary>
    public class VariableEditViewModel : DeviceValueViewModel
    {
        public VariableEditViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
            : base(remoteDiagnosticsViewModel)
        {
        }

        protected override IEnumerable<KeyValuePair<int, string>> GetInfos()
        {
            var infos = ParentViewModelObject.ProtoConduit?.VariableInfoList ?? new List<VariableInfo>();
            // A variable named Speed with unit km/h is shown as "Speed (km/h)"; with no unit it is
            // shown by name alone.
            return infos.Select(x => new KeyValuePair<int, string>(x.Key, string.IsNullOrEmpty(x.UnitOfMeasure) ? x.Name : x.Name + " (" + x.UnitOfMeasure + ")"));
        }

        protected override List<string> ReadValues(List<int> keys)
        {
            var handler = new GetVariableMessageHandler();
            handler.SendMessage.Keys.AddRange(keys);
            ParentViewModelObject.ProtoConduit.SendProtoMessage(handler);

            if (handler.ReceiptMessage == null || handler.ReceiptMessage.Status != MessageStatus.Success)
                return null;

            // Matching works as in the strings tab. Formatting with the invariant culture gives
            // 1.5 as "1.5" whatever the user's locale is.
            return keys.Select(k => handler.ReceiptMessage.Keys.IndexOf(k)).Select(i => i < 0 || i >= handler.ReceiptMessage.Values.Count ? string.Empty : handler.ReceiptMessage.Values[i].ToString(CultureInfo.InvariantCulture)).ToList();
        }

        protected override bool WriteValue(int key, string value)
        {
            // Text that does not parse returns false and sends nothing. The Float style accepts a
            // sign, a decimal point and an exponent, so "1e3" is read as 1000, but it rejects a
            // thousands separator such as "1,000".
            if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                return false;

            var handler = new SetVariableMessageHandler();
            handler.SendMessage.Keys.Add(key);
            handler.SendMessage.Values.Add(number);
            ParentViewModelObject.ProtoConduit.SendProtoMessage(handler);

            return handler.ReceiptMessage != null && handler.ReceiptMessage.Status == MessageStatus.Success;
        }
    }
}
