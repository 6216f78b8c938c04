/*
 * Prepares what the IxtaTix Spark service needs to start offline with a given firmware file. It
 * writes cached release JSON into a per-user application-data folder named after the running major
 * version and lays out the firmware bytes under a new temporary BinariesDirectory, in a folder
 * named by the firmware release id. It then installs a channel set and runs InitDependencies with
 * OfflineMode switched on. OfflineMode is turned off again even if initialization throws, while
 * Channel and BinariesDirectory stay set afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxtaTix.Core.Framework;
using IxtaTix.ObjectModel;
using IxtaTix.Spark;
using LanbeTro.Core.DataTransferObjects;
using Newtonsoft.Json;

namespace IxtaTix.Tests
{
    /// <summary>
    /// A display firmware channel as an offline start finds it: the releases its last Spark run cached, and the
    /// channel's files under BinariesDirectory.
    /// </summary>
    static class FirmwareChannel
    {
        sealed class Channels(string firmware) : IChannel
        {
            public Guid Id => Guid.Empty;
            public string ReleaseChannelName => "IxtaTix";
            public string TemplateChannelName => IxtaTixSparkService.IxtaTixTemplateChannel;
            /// <summary>
            /// One firmware channel, the name Offline was given.
            /// </summary>
            public List<string> FirmwareChannelNames => new List<string> { firmware };
        }

        internal static void Offline(string path, byte[] data, string channel = IxtaTixSparkService.IxtaTixDisplayFirmwareChannel)
        {
            var version = IxtaTixSparkService.GetVersion();
            // For example, a running version 3.x writes into ApplicationData/IxtaTix/3.0.
            var cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IxtaTix", version.Version.Major + ".0");
            Directory.CreateDirectory(cache);
            // Releases.json lists a single container whose version is the running one.
            File.WriteAllText(Path.Combine(cache, "Releases.json"), JsonConvert.SerializeObject(new[] { new SparkContainerDTO { Version = version.FullSemVersion } }));
            var channels = new Channels(channel);
            var firmware = new ReleaseDTO { ReleaseID = Guid.NewGuid(), Contents = new ReleaseFileCollection { new ReleaseFileDTO { Path = path } } };
            // Each channel's cached release goes in a file named after the channel plus ".json".
            void Cache(string channel, ReleaseDTO release) => File.WriteAllText(Path.Combine(cache, channel + ".json"), JsonConvert.SerializeObject(release));
            // The release and template channels get releases with no files; only the firmware
            // channel lists the file.
            Cache(channels.ReleaseChannelName, new ReleaseDTO { ReleaseID = Guid.NewGuid(), Contents = new ReleaseFileCollection() });
            Cache(channels.TemplateChannelName, new ReleaseDTO { ReleaseID = Guid.NewGuid(), Contents = new ReleaseFileCollection() });
            Cache(channels.FirmwareChannelNames[0], firmware);
            IxtaTixSparkService.BinariesDirectory = Directory.CreateTempSubdirectory().FullName;
            var file = Path.Combine(IxtaTixSparkService.BinariesDirectory, firmware.ReleaseID.ToString(), path);
            // The path may include subfolders, so the parent directory is created first.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, data);
            IxtaTixSparkService.Channel = channels;
            IxtaTixSparkService.OfflineMode = true;
            // Runs last, after the cache files, the binaries and Channel are in place.
            try { IxtaTixSparkService.InitDependencies(IxtaTixSparkService.GetThisRelease(out _, version)); }
            finally { IxtaTixSparkService.OfflineMode = false; }
        }
    }
}
