/*
 * Empty data-contract base class that many of the DTOs here derive from.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class DataTransferObjectBase
    {

    }
}
