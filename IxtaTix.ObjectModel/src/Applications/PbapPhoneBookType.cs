/*
 * Names four phone book sources: the phone book itself and the incoming, outgoing and missed call
 * histories. Each carries a caption.
 */
using ICSharpCode.SharpZipLib.Zip;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications
{
    public enum PbapPhoneBookType
    {
        /// <summary>
        /// No member has an explicit value, so they number 0 to 3 in declaration order, and
        /// reordering them changes those numbers.
        /// </summary>
        [CaptionValue("Phone Book" 				, "bt-pbap-phonebook-type")]
        PhoneBook,

        [CaptionValue("Incoming Call History" 	,"bt-pbap-phonebook-type")]
        IncomingCallHistory,

        [CaptionValue("Outgoing Call History" 	,"bt-pbap-phonebook-type")]
        OutgoingCallHistory,

        [CaptionValue("Missed Call History" 	,"bt-pbap-phonebook-type")]
        MissedCallHistory
    }
}
