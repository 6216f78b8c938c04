/*
 * Supplies a shared value editor with the device's string entries. GetInfos gives key and name
 * pairs from the conduit, ReadValues fetches the values of many keys in one GetString request, and
 * WriteValue stores one key with SetString.
 */
using System.Collections.Generic;
using System.Linq;
using IxtaTix.Core.ProtoConduit;

namespace IxtaTix.ModernClient.Controls.ViewModel.RemoteDiagnostics
{
    /// <summary>
    /// The Strings tab: the device's strings (StringInfoList) read with GetString and edited with SetString.
    /// </summary>
    public class StringsViewerViewModel : DeviceValueViewModel
    {
        public StringsViewerViewModel(RemoteDiagnosticsViewModel remoteDiagnosticsViewModel)
            : base(remoteDiagnosticsViewModel)
        {
        }

        protected override IEnumerable<KeyValuePair<int, string>> GetInfos()
        {
            // With no conduit or no list, the result is empty rather than null.
            var infos = ParentViewModelObject.ProtoConduit?.StringInfoList ?? new List<StringInfo>();
            return infos.Select(x => new KeyValuePair<int, string>(x.Key, x.Name));
        }

        protected override List<string> ReadValues(List<int> keys)
        {
            var handler = new GetStringMessageHandler();
            handler.SendMessage.Keys.AddRange(keys);
            ParentViewModelObject.ProtoConduit.SendProtoMessage(handler);

            // A null result marks the whole read as failed.
            if (handler.ReceiptMessage == null || handler.ReceiptMessage.Status != MessageStatus.Success)
                return null;

            // Each requested key is looked up in the reply's Keys and paired with the value at
            // that index, so the result keeps the request order and one entry per key. For keys
            // [5, 9] and a reply with Keys [9] and Values ["x"], the result is ["", "x"].
            return keys.Select(k => handler.ReceiptMessage.Keys.IndexOf(k)).Select(i => i < 0 || i >= handler.ReceiptMessage.Values.Count ? string.Empty : handler.ReceiptMessage.Values[i]).ToList();
        }

        protected override bool WriteValue(int key, string value)
        {
            var handler = new SetStringMessageHandler();
            handler.SendMessage.Keys.Add(key);
            // A null value is sent as an empty string.
            handler.SendMessage.Values.Add(value ?? string.Empty);
            ParentViewModelObject.ProtoConduit.SendProtoMessage(handler);

            return handler.ReceiptMessage != null && handler.ReceiptMessage.Status == MessageStatus.Success;
        }
    }
}
