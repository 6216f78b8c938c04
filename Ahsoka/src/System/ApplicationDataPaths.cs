/*
 * Resolves per-application data folders under the platform's data path and creates each one on
 * first request. ClearAppData deletes them on demand. The local and persistent folders sit
 * directly under the data path. The permanent folder is split further by the entry assembly's file
 * name. ClearAppData removes the local and persistent folders and, when clearAllData is set, the
 * whole service data, temp and log roots.
 */
using System.IO;
using System.Reflection;
using Ahsoka.System.Hardware;

namespace Ahsoka.System
{
    public class ApplicationDataPaths
    {
        public static string GetLocalDataPath()
        {
            var dataPath = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetAhsokaPath("data"), "CurrentAppData");
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }

            return dataPath;
        }

        public static string GetPersistentDataPath()
        {
            var dataPath = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetAhsokaPath("data"), "PersistentAppData");
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
            return dataPath;

        }

        public static string GetPermanentDataPath()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            // For an entry assembly at .../MyApp.dll this gives MyApp, so the folder becomes
            // data/PermanentAppData/MyApp and each application keeps its own.
            var appName = Path.GetFileNameWithoutExtension(entryAssembly.Location);

            var dataPath = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetAhsokaPath("data"), "PermanentAppData", appName);
            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }
            return dataPath;
        }

        /// <summary>
        /// Does not call GetPermanentDataPath. The permanent folder is therefore removed only if it
        /// lies under one of the roots deleted when clearAllData is set.
        /// </summary>
        public static void ClearAppData(bool clearAllAppData=false, bool clearAllData = false)
        {

            // clear local data folder for current service
            var dataPath = GetLocalDataPath();
            // GetLocalDataPath has just created the folder if it was missing, so this check
            // normally passes. The folder then stays deleted until a getter is called again.
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }

            // clear persistent data folder for current service
            dataPath = GetPersistentDataPath();
            if (Directory.Exists(dataPath))
            {
                Directory.Delete(dataPath, true);
            }

            if (clearAllData)
            {
                // reset global service folder
                var rootDataPath = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.ServiceDataRoot);
                if (Directory.Exists(rootDataPath))
                {
                    Directory.Delete(rootDataPath, true);
                }
                // reset global temp folder
                var rootTempPath = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.TempRoot);
                if (Directory.Exists(rootTempPath))
                {
                    Directory.Delete(rootTempPath, true);
                }
                //usually want to keep logs in case of failure, so we leave that on the user...
                var rootLogPath = SystemInfo.HardwareInfo.TargetPathInfo.GetRootPaths(RootPaths.LogRoot);
                if (Directory.Exists(rootLogPath))
                {
                    Directory.Delete(rootLogPath, true);
                }
            }

        }
    }
}
