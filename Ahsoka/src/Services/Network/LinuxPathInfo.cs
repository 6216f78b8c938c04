/*
 * Supplies the system and runtime configuration roots used for network files. On Linux these are
 * /etc/systemd and /run/systemd; on Windows they are folders with the same relative names under
 * the network profile data folder.
 */
using Ahsoka.System;
using Ahsoka.System.Hardware;
using Mono.Unix.Native;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Ahsoka.Services.Network
{
    internal static class LinuxPathInfo
    {
    
        private static readonly string systemPath;
        private static readonly string runtimePath;
        static LinuxPathInfo()
        {
            if (OperatingSystem.IsWindows())
            {
                systemPath = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetServiceDataPath(ServiceDataPaths.NetworkProfileFolder), "etc/systemd");
                runtimePath = Path.Combine(SystemInfo.HardwareInfo.TargetPathInfo.GetServiceDataPath(ServiceDataPaths.NetworkProfileFolder), "run/systemd");
                return;
            }
            systemPath = "/etc/systemd";
            runtimePath = "/run/systemd";
        }

        public static string SystemManagerPath { get { return systemPath; } }
        public static string SystemManagerRuntimePath { get { return runtimePath; } }

        /// <summary>
        /// Joins the given relative path onto the system root; if the argument is absolute,
        /// Path.Combine returns it unchanged and the root is dropped.
        /// </summary>
        public static string CreateSystemManagerPath(string runtimePath)
        {
            return Path.Combine(SystemManagerPath, runtimePath);
        }

        public static string CreateSystemManagerRuntimePath(string runtimePath)
        {
            return Path.Combine(SystemManagerRuntimePath, runtimePath);
        }
    }
}
