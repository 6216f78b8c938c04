/*
 * Carries an account's client id, account id and login, along with contact names, licence dates,
 * sales and company details, password and verification flags, and notes. The account's channel
 * subscriptions and linked devices are carried as lists. Every property is a DataMember, so the
 * whole object travels as one data contract. The two licence dates are nullable, so an account can
 * be sent with either one left unset.
 */
using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class SparkAccountDTO : DataTransferObjectBase
    {

        /// <summary>
        /// Starts both lists empty, so callers can add subscriptions or devices right away without
        /// a null check.
        /// </summary>
        public SparkAccountDTO()
        {
            this.Subscriptions = new SparkSubscriptionDTOCollection();
            this.AccountDevices = new AccountDeviceDTOCollection();
        }


        [DataMember]
        public string ClientID { get; set; }


        [DataMember]
        public Guid AccountID { get; set; }


        [DataMember]
        public string Login { get; set; }


        [DataMember]
        public string Email { get; set; }


        [DataMember]
        public string FirstName { get; set; }


        [DataMember]
        public string LastName { get; set; }


        /// <summary>
        /// Nullable, so a missing renewal date is sent as no value rather than DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? LicenseRenewed { get; set; }


        [DataMember]
        public DateTime? LicenseExpires { get; set; }


        [DataMember]
        public string SalesManagerFirstName { get; set; }


        [DataMember]
        public string SalesManagerLastName { get; set; }


        [DataMember]
        public string CompanyName { get; set; }


        [DataMember]
        public string Distributor { get; set; }


        [DataMember]
        public SparkSubscriptionDTOCollection Subscriptions { get; set; }


        [DataMember]
        public bool UpdatePassword { get; set; }


        [DataMember]
        public string NewPassword { get; set; }


        [DataMember]
        public bool VerifyAccount { get; set; }

        [DataMember]
        public string Notes { get; set; }


        [DataMember]
        public AccountDeviceDTOCollection AccountDevices { get; set; }

    }

}
