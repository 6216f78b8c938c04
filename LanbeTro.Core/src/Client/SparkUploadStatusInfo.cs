namespace LanbeTro.Core.Client
{
    /// <summary>
    /// Progress of a Spark upload or download.
    /// </summary>
    public class SparkUploadStatusInfo
    {
        public int Percent { get; set; }

        public string Description { get; set; }

        public string TitleText { get; set; }
    }
}
