using Ahsoka.ServiceFramework;
using Ahsoka.Utility;

namespace Ahsoka.System
{
    public class ConfigurationFileLoader
    {
        /// <summary>
        /// Load a file with an upgrade path, or just load the file directly..
        /// </summary>
        public static T LoadFile<T>(string path) where T : class, new()
        {
            // The upgrade step runs before JSON deserialization, so older file layouts are brought
            // current first.
            var data = UpgradeEngine.ExecuteUpgrade(path);

            return JsonUtility.Deserialize<T>(data);
        }

        public static T LoadFileContents<T>(string fileType, string data) where T : class, new()
        {
            // fileType selects the upgrade path for data that does not come from a file.
            var fdata = UpgradeEngine.ExecuteUpgrade(fileType, data);

            return JsonUtility.Deserialize<T>(fdata);
        }
    }
}
