using Ahsoka.Properties;
using Ahsoka.ServiceFramework;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ahsoka.System
{
    public class ConfigurationLoader
    {
        private static readonly Object syncRoot = new Object();
        private static RuntimeConfiguration configuration;

        public static RuntimeConfiguration CreateDefaultConfiguration(bool includeExtensions = true)
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Reading Default TCP Configuration");
            // Deserializes the embedded JSON resource, so each call yields a new object that the
            // caller can extend without affecting other results.
            RuntimeConfiguration defaultRuntime = JsonUtility.Deserialize<RuntimeConfiguration>(Resources.OPVServicesConfiguration);

            if (includeExtensions)
            {
                // Services contributed by extensions are appended after the built-in ones, and
                // LoadExtensions runs again on every call.
                Extensions.LoadExtensions("", false, "ExtensionContext");
                foreach (var configuration in Extensions.Configurations)
                {
                    defaultRuntime.Services.AddRange(configuration.ServiceConfigurations);
                }
            }

            return defaultRuntime;
        }





        /// <summary>
        /// Loads Runtime Configuration from the disk. Thread Safe.
        /// </summary>
        private static void LoadRuntimeConfig()
        {
            // Runs only from GetServiceConfig while syncRoot is held. A null result (no file or a
            // read error) and an empty service list both lead to the defaults.
            configuration = GetRuntimeConfiguration();
            if (configuration == null || configuration.Services.Count == 0)
            {
                configuration = CreateDefaultConfiguration(true);
            }
        }

        public static void SetRuntimeConfiguration(RuntimeConfiguration config)
        {
            lock (syncRoot)
            {
                configuration = config;
            }
        }

        public static ServiceConfiguration GetServiceConfig(string serviceName)
        {
            lock (syncRoot)
            {
                if (configuration == null)
                {
                    LoadRuntimeConfig();
                }

                // The lookup and the caching of a missing service stay inside the lock, so concurrent
                // callers see and extend the same list one at a time.
                var current = configuration.Services.FirstOrDefault(x => x.ServiceName == serviceName);
                if (current == null)
                {
                    var defaultConfig = CreateDefaultConfiguration(true);

                    current = defaultConfig.Services.FirstOrDefault(x => x.ServiceName == serviceName);
                    if (current != null)
                    {
                        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Configuration not Found, Falling back to Default Configuration for Service " + serviceName);                   
                    }
                    else
                    {
                        // The new channel is one past the highest cached DataChannel, capped at
                        // 7000. With a highest of 6010 the service gets 6011; with 7000 or more it
                        // gets 7000.
                        current = new ServiceConfiguration()
                        {
                            ServiceName = serviceName,
                            DataChannel = Math.Min(7000, configuration.Services.Max(x => x.DataChannel) + 1),
                            Behaviors = EndPointBehaviors.AutoStart,
                            IsExtension = true,
                            SocketType = TransportSocketTypes.TcpSocket,
                            TcpListenAddress = "*",
                            TcpConnectionAddress = "localhost",

                        };

                        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"Configuration not Found, AutoGenerating Local Only Configuration for Service {serviceName} at DataChannel{current.DataChannel}.");
                    }
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"To prevent his message, add the service to your service configuration.");
                    // Caching the entry keeps its channel stable for later lookups and makes the
                    // next generated service take the following channel.
                    configuration.Services.Add(current);
                }

                // Returns a field-by-field copy, so callers can change the result without altering
                // the cached entry.
                return new ServiceConfiguration()
                {
                    ServiceName = current.ServiceName,
                    DataChannel = current.DataChannel,
                    Behaviors = current.Behaviors,
                    IsExtension = current.IsExtension,
                    SocketType = current.SocketType,
                    TcpListenAddress = current.TcpListenAddress,
                    TcpConnectionAddress = current.TcpConnectionAddress,
                };
            }
        }

        internal static RuntimeConfiguration GetRuntimeConfiguration()
        {
            // Any exception while locating, opening or deserializing the file is swallowed and
            // reported as null, leaving the caller to use defaults.
            try
            {
                var startConfigPath = SystemInfo.HardwareInfo.TargetPathInfo.GetInstallerPath(InstallerPaths.StartConfig, true);
                if (File.Exists(startConfigPath))
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Reading Local Protobuffer Configuration File");
                    using var target = new FileStream(startConfigPath, FileMode.Open, FileAccess.Read);
                    return ProtoBuf.Serializer.Deserialize<RuntimeConfiguration>(target);
                }
            }
            catch // doesn't exist. no biggie
            {
            }
            return null;
        }
    }
}
