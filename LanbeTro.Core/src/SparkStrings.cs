using System.Reflection;

namespace LanbeTro.Core
{
    public class SparkStrings
    {
        public const string SparkReleaseName = "Spark Client";

        public static string VersionNumber
        {
            get
            {
                // Reads this assembly's version, not that of the calling application.
                Assembly assembly = Assembly.GetExecutingAssembly();
                return string.Format("{0}.{1}", assembly.GetName().Version.Major, assembly.GetName().Version.Minor);
            }
        }
    }
}
