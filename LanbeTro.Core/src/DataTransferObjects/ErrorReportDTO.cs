/*
 * Holds one error report: who hit it, what software, version and environment were running, and the
 * error details; unlike the other DTOs it has no data-contract attributes and no
 * DataTransferObjectBase parent.
 */
using System;

namespace LanbeTro.Core.DataTransferObjects
{
    public class ErrorReportDTO
    {
        public Guid? NameIdentifier { get; set; }
        public string UserName { get; set; }
        public string ErrorType { get; set; }
        public string Software { get; set; }
        public string Version { get; set; }
        public string Environment { get; set; }
        public bool Is64Bit { get; set; }
        public string ErrorDetails { get; set; }
        public string Device { get; set; }
    }
}
