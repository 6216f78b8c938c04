/*
 * Declares connection details (host, user, key file, port) and a target variant that adds platform
 * family and qualifier.
 */
using System.Collections.Generic;
using Ahsoka.Services.Install;
using Ahsoka.System;
using Renci.SshNet;

namespace Ahsoka.System.Hardware
{
    public interface IConnectionInfo
    {
        string HostName { get; set; }
        string UserName { get; set; }
        /// <summary>
        /// Getter only: unlike the other members, it cannot be set through this interface.
        /// </summary>
        string PrivateKeyFile { get; }
        int Port { get; set; }
    }

    public interface ITargetConnectionInfo : IConnectionInfo
    {
        PlatformFamily PlatformFamily { get; set; }
        string PlatformQualifier { get; set; }
    }

    internal enum Stack
    {
        Desktop,
        Bluez
    }
}
