/*
 * Plain error report with user, software, version, environment, bitness, device and details; it
 * has no attributes and no base class.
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
