/*
 * Carries one account as sent by the Spark side: identifiers, names, license dates, sales
 * contacts, password change request, verification request, notes, subscriptions and linked
 * devices. It shares most members with AccountDTO but adds ClientID and Subscriptions and uses a
 * VerifyAccount flag in place of IsVerified. Both lists start empty for new objects.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class SparkAccountDTO : DataTransferObjectBase
    {
        /// <summary>
        /// ClientID is text, separate from the Guid AccountID below.
        /// </summary>
        [DataMember] public string ClientID { get; set; }

        [DataMember] public Guid AccountID { get; set; }

        [DataMember] public string Login { get; set; }

        [DataMember] public string Email { get; set; }
        [DataMember] public string FirstName { get; set; }

        [DataMember] public string LastName { get; set; }

        [DataMember] public DateTime? LicenseRenewed { get; set; }

        [DataMember] public DateTime? LicenseExpires { get; set; }

        [DataMember] public string SalesManagerFirstName { get; set; }

        [DataMember] public string SalesManagerLastName { get; set; }
        [DataMember] public string CompanyName { get; set; }
        [DataMember] public string Distributor { get; set; }

        [DataMember] public bool UpdatePassword { get; set; }

        [DataMember] public string NewPassword { get; set; }

        /// <summary>
        /// VerifyAccount defaults to false; the class does nothing with it itself.
        /// </summary>
        [DataMember] public bool VerifyAccount { get; set; }
        [DataMember] public string Notes { get; set; }
        /// <summary>
        /// SparkSubscriptionDTOCollection is declared outside these files; the initializer only
        /// covers new instances, not deserialized ones.
        /// </summary>
        [DataMember] public SparkSubscriptionDTOCollection Subscriptions { get; set; } = new SparkSubscriptionDTOCollection();
        [DataMember] public AccountDeviceDTOCollection AccountDevices { get; set; } = new AccountDeviceDTOCollection();
    }
}
