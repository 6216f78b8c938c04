using LanbeTro.Core.Client;

namespace LanbeTro.Core.Framework
{
    /// <summary>
    /// Progress of a long operation (percent, description, title). It is a SparkUploadStatusInfo,
    /// so an IProgress of either type takes these reports.
    /// </summary>
    public class ProgressStatusInfo : SparkUploadStatusInfo
    {
    }
}
