/*
 * Carries credentials, audience and client for an authorization request, with the security group
 * held as text.
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class AuthorizationRequestDTO : DataTransferObjectBase
    {
        /// <summary>
        /// Not serialized; it converts on each access. The setter stores the enum's ToString form,
        /// and Enum.Parse in the getter throws if SecurityGroup is null or cannot be parsed.
        /// </summary>
        public SecurityGroopType SecurityGroupType { get { return (SecurityGroopType)Enum.Parse(typeof(SecurityGroopType), SecurityGroup);  } set { SecurityGroup = value.ToString(); } }

        /// <summary>
        /// Private but marked [DataMember], so this string is the serialized form of the group.
        /// </summary>
        [DataMember()]
        private string SecurityGroup { get; set; }


        [DataMember()]
        public String Identification { get; set; }

        [DataMember()]
        public String Secret { get; set; }

        [DataMember()]
        public string Audience { get; set; }

        [DataMember()]
        public string Client { get; set; }
    }
}
