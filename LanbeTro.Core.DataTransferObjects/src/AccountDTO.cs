/*
 * Carries one account across the service boundary: identity, profile and licence fields, plus the
 * groups and devices linked to it as nested collections. Each property is a [DataMember], so all
 * of them are serialized.
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;




namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class AccountDTO : DataTransferObjectBase
    {
        [DataMember()]
        public Guid AccountID { get; set; }

        [DataMember()]
        public string Login { get; set; }

        [DataMember()]
        public string Email { get; set; }

        [DataMember()]
        public string FirstName { get; set; }

        [DataMember()]
        public string LastName { get; set; }

        /// <summary>
        /// A flag that sits beside NewPassword; both are plain members, so nothing in this class
        /// ties them together or checks NewPassword.
        /// </summary>
        [DataMember()]
        public bool UpdatePassword { get; set; }

        [DataMember()]
        public string NewPassword { get; set; }

        [DataMember()]
        public DateTime AccessTime { get; set; }


        [DataMember()]
        public bool IsVerified { get; set; }


        [DataMember()]
        public string Features { get; set; }

        [DataMember()]
        public string Distributor { get; set; }

        [DataMember()]
        public int AccessLevel { get; set; }

        [DataMember()]
        public string SalesManagerFirstName { get; set; }

        [DataMember()]
        public string SalesManagerLastName { get; set; }

        [DataMember()]
        public string CompanyName { get; set; }

        /// <summary>
        /// Nullable, unlike AccessTime, so a licence or email date that is not set can be sent as
        /// null rather than DateTime.MinValue.
        /// </summary>
        [DataMember()]
        public DateTime? LicenseRenewed { get; set; }

        [DataMember()]
        public DateTime? LicenseExpires { get; set; }

        [DataMember()]
        public string Notes { get; set; }

        [DataMember()]
        public DateTime? EmailedDate { get; set; }


        /// <summary>
        /// Both collections start empty for objects made with new, so items can be added without a
        /// null check.
        /// </summary>
        [DataMember()]
        public AccountGroopDTOCollection AccountGroops { get; set; } = new AccountGroopDTOCollection();

        [DataMember()]
        public AccountDeviceDTOCollection AccountDevices { get; set; } = new AccountDeviceDTOCollection();
    }
}
