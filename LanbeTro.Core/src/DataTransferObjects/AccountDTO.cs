/*
 * Defines the serializable shapes for account search results, accounts, their group memberships
 * and devices, and groups with their channels. Every class is marked for data-contract
 * serialization, and each list type is a named subclass of List<T> marked CollectionDataContract,
 * so it travels as a plain sequence of items. A search result wraps a count and an
 * AccountDTOCollection; each AccountDTO in turn carries its own AccountGroopDTOCollection and
 * AccountDeviceDTOCollection. The classes hold no logic: whoever builds them fills every member,
 * and nothing here checks that the parts agree.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class AccountSearchResultsDTO : DataTransferObjectBase
    {
        /// <summary>
        /// Count is stored on its own and is not derived from Accounts, so the code that fills the
        /// result must set both.
        /// </summary>
        [DataMember] public int Count { get; set; }

        /// <summary>
        /// The initializer gives new objects an empty list, so callers can Add without a null
        /// check. DataContractSerializer does not run initializers when it deserializes, so if the
        /// element is absent from the payload this is null on the receiving side.
        /// </summary>
        [DataMember] public AccountDTOCollection Accounts { get; set; } = new AccountDTOCollection();
    }

    [CollectionDataContract]
    public class AccountDTOCollection : System.Collections.Generic.List<AccountDTO>
    {
    }

    [DataContract]
    public class AccountDTO : DataTransferObjectBase
    {
        [DataMember] public Guid AccountID { get; set; }

        [DataMember] public string Login { get; set; }

        [DataMember] public string Email { get; set; }
        [DataMember] public string FirstName { get; set; }

        [DataMember] public string LastName { get; set; }

        /// <summary>
        /// UpdatePassword and NewPassword are independent members; nothing in this class links the
        /// flag to the password text, so their meaning is left to the code that consumes the DTO.
        /// </summary>
        [DataMember] public bool UpdatePassword { get; set; }

        [DataMember] public string NewPassword { get; set; }

        /// <summary>
        /// AccessTime is not nullable, so an unset value reads as DateTime.MinValue; the license
        /// dates below use DateTime? and can be null instead.
        /// </summary>
        [DataMember] public DateTime AccessTime { get; set; }

        [DataMember] public bool IsVerified { get; set; }

        [DataMember] public string Features { get; set; }

        [DataMember] public string Distributor { get; set; }

        [DataMember] public int AccessLevel { get; set; }

        [DataMember] public string SalesManagerFirstName { get; set; }

        [DataMember] public string SalesManagerLastName { get; set; }
        [DataMember] public string CompanyName { get; set; }

        [DataMember] public DateTime? LicenseRenewed { get; set; }

        [DataMember] public DateTime? LicenseExpires { get; set; }

        [DataMember] public string Notes { get; set; }

        /// <summary>
        /// Nested lists start empty for new instances, as with Accounts above; the same
        /// deserialization caveat applies.
        /// </summary>
        [DataMember] public AccountGroopDTOCollection AccountGroops { get; set; } = new AccountGroopDTOCollection();

        [DataMember] public AccountDeviceDTOCollection AccountDevices { get; set; } = new AccountDeviceDTOCollection();
    }

    [CollectionDataContract]
    public class AccountGroopDTOCollection : System.Collections.Generic.List<AccountGroopDTO>
    {
    }

    [DataContract]
    public class AccountGroopDTO : DataTransferObjectBase
    {
        [DataMember] public string GroopName { get; set; }

        [DataMember] public Guid GroopID { get; set; }
    }

    [CollectionDataContract]
    public class GroopChannelDTOCollection : System.Collections.Generic.List<GroopChannelDTO>
    {
    }

    [DataContract]
    public class GroopChannelDTO : DataTransferObjectBase
    {
        [DataMember] public Guid ChannelID { get; set; }

        /// <summary>
        /// SparkTrackType and SecurityGroopType come from the Client namespace and are serialized
        /// as whatever those types define.
        /// </summary>
        [DataMember] public Client.SparkTrackType TrackType { get; set; }

        [DataMember] public string ChannelName { get; set; }
    }


    [CollectionDataContract]
    public class GroopDTOCollection : System.Collections.Generic.List<GroopDTO>
    {
    }

    [DataContract]
    public class GroopDTO : DataTransferObjectBase
    {
        [DataMember] public string GroopName { get; set; }

        [DataMember] public Guid GroopID { get; set; }

        [DataMember] public Client.SecurityGroopType SecurityGroopType { get; set; }

        [DataMember] public GroopChannelDTOCollection GroopChannels { get; set; } = new GroopChannelDTOCollection();

        /// <summary>
        /// ItemCount is a plain stored number and is not computed from GroopChannels.
        /// </summary>
        [DataMember] public int ItemCount { get; set; }
    }

    [CollectionDataContract]
    public class AccountDeviceDTOCollection : System.Collections.Generic.List<AccountDeviceDTO>
    {
    }

    [DataContract]
    public class AccountDeviceDTO : DataTransferObjectBase
    {
        [DataMember] public string GroopName { get; set; }

        [DataMember] public Guid DeviceID { get; set; }

        [DataMember] public string Description { get; set; }
        [DataMember] public string SerialNumber { get; set; }

        [DataMember] public string PartNumber { get; set; }
    }
}
