/*
 * Pairs a token string with an audience string; both are plain [DataMember] text with no checks in
 * this class.
 */
using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]                         
    public  class TokenValidationDTO : DataTransferObjectBase
    {

        /// <summary>
        /// Token.
        /// </summary>
        [DataMember()]
        public String Token { get; set; }

        /// <summary>
        /// Audience
        /// </summary>
        [DataMember()]
        public String Audience { get; set; }
    }
}
