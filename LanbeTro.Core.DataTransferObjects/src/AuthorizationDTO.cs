/*
 * Returns the outcome of an authorization as a token, a refresh value and an optional role code.
 */
using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]                         
    public  class AuthorizationDTO : DataTransferObjectBase
    {

        /// <summary>
        /// Token.
        /// </summary>
        [DataMember()]
        public String Token { get; set; }

        /// <summary>
        /// Refresh
        /// </summary>
        [DataMember()]
        public String Refresh { get; set; }

        /// <summary>
        /// Nullable, so null means no role value was set.
        /// </summary>
        [DataMember()]
        public int? AuthorizedRole { get; set; } 
    }
}
