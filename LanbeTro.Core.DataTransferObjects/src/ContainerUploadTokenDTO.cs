/*
 * Carries the token strings and the file name and path used for a container upload; every member
 * is a plain string.
 */
using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class ContainerUploadTokenDTO : DataTransferObjectBase
    {
        [DataMember()]
        public String ContainerUploadToken { get; set; }

        [DataMember()]
        public String QueuePostToken { get; set; }

        [DataMember()]
        public String FileName { get; set; }

        [DataMember()]
        public String FilePath { get; set; }
    }
}
