/*
 * Groups what was parsed under one resource description: numeric variables, strings and events,
 * each in a list that starts empty so results can be added directly.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class ParsedLogViewDTO : DataTransferObjectBase
    {
        [DataMember()]
        public String ResourceDescription { get; set; }

        [DataMember()]
        public VariableInfoDTOCollection Variables { get; set; } = new VariableInfoDTOCollection();

        [DataMember()]
        public StringInfoDTOCollection Strings { get; set; } = new StringInfoDTOCollection();

        [DataMember()]
        public EventInfoDTOCollection Events { get; set; } = new EventInfoDTOCollection();
    }
}
