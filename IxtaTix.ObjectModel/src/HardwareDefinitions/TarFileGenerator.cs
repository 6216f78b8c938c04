/*
 * Builds a gzip-compressed tar install package for the current configuration and copies it to the
 * caller's stream. CreateTarFile gathers a list of FileDefinition entries, each with a name, a tar
 * folder and bytes. For the drive-unit type the list holds only a hardware-definition JSON;
 * otherwise it holds the compressed configuration, images, boot logos, screen and camera records,
 * extensions, Storyboard output, per-application files and two MD5 manifests. One
 * EntityDataSerializer is shared across these steps. CreateTar and AddTarFiles then write the
 * list, and the result is buffered in a temp file before it is copied out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using Newtonsoft.Json;
using IxtaTix.Core.NextGenPackage;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Applications.ApplicationData;
using IxtaTix.ObjectModel.Applications.ApplicationData.Storyboard;
using IxtaTix.ObjectModel.CultureInformation;
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Framework.Utility;
using IxtaTix.ObjectModel.GaugeInformation;
using IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter;
using IxtaTix.ObjectModel.Programming;
using ProtoBuf;

namespace IxtaTix.ObjectModel.HardwareDefinitions
{
    public static class TarFileGenerator
    {
        /// <summary>
        /// Generates a package file for programming the selected device.
        /// </summary>
        /// <param name="outputStream">Stream that receives the compressed tar package.</param>
        /// <param name="packageType">Type of package to generate.</param>
        /// <param name="cancellationTokenSource">Used to cancel the generation.</param>
        internal static void CreateTarFile(Stream outputStream, IxtaTixPackageTypes packageType, CancellationTokenSource cancellationTokenSource)
        {
            var config = ConfigurationService.CurrentConfiguration;
            // Suspended for the whole build; it is re-enabled after CreateTar, and also when the
            // build ends early through an exception.
            EntityBase.SuspendChangeNotification = true;
            try
            {

            // what all will the package have in it?

            List<FileDefinition> Files = new();

            // Progress is reported as a percentage with a message: 10 here, then 70, 75 (twice)
            // and 90 as later stages begin.
            ConfigurationService.DisplayStatus(10, "Generating Generic File");
            // Cancellation comes from two sources throughout the build. The client service's
            // ShouldAbortWork ends it with a TimeoutException, and the caller's token ends it with
            // OperationCanceledException. The client check is skipped when no client service is
            // set.
            if (ConfigurationService.CurrentClientService != null && ConfigurationService.CurrentClientService.ShouldAbortWork())
            {
                throw new TimeoutException("User Cancelled Task");
            }

            // The drive-unit package gets a hardware-definition JSON only when the definition is
            // an M2HardwareDefinition. Otherwise the list stays empty and the archive gets no file
            // entries.
            if (packageType == IxtaTixPackageTypes.DriveUnit_Rev_M2_or_greater)
            {
                // pvu will only have Hardware Definition
                if (config.HardwareDefinition is M2HardwareDefinition hwdef)
                {
                    // The /configurationInfo/ folder is later placed under the hardware
                    // definition's PathToConfigInTarFile by AddTarFiles.
                    Files.Add(new FileDefinition
                    {
                        FileName = "HardwareDefinition.json",
                        TarPath = "/configurationInfo/",
                        File = hwdef.CreateHardwareDefinitionJSON().ToArray()
                    });
                }
            }
            else
            {
                // ppu/hmi will have whole shebang
                FileDefinition file = new();

                // Every later step reuses this serializer, so its format and settings reach the
                // image cache, the rear-view widget, the configuration information and each
                // application's device configuration.
                var serializer = new EntityDataSerializer(SerializerFormats.LargeDeviceFormat, true);
                string tempProgFileName = ConfigurationPath.GetTempFileName();
                int DecompressedFileLength = 0;

                using (FileStream progFileStream = new FileStream(tempProgFileName, FileMode.Create))
                {
                    // The configuration is serialized to a temp file first so its uncompressed
                    // length can be measured before it is compressed.
                    serializer.SerializeToStream(config, progFileStream, cancellationTokenSource);
                    DecompressedFileLength = (int)progFileStream.Length;
                }
                // The length is stored as BitConverter's 4 bytes in machine byte order; a
                // 1,000-byte configuration gives E8 03 00 00 on a little-endian machine.
                file.File = BitConverter.GetBytes(DecompressedFileLength);
                file.FileName = "Configuration.size";
                file.TarPath = "";
                Files.Add(file);

                string tempGZFileName = ConfigurationPath.GetTempFileName();

                // The stacked usings are disposed in reverse order: the source file, then the gzip
                // stream (flushing into its target), then the target file. The compressed data is
                // therefore complete before the temp file is read back.
                using (FileStream destinationFileStream = new FileStream(tempGZFileName, FileMode.Create))
                using (GZipStream gzStream = new GZipStream(destinationFileStream, CompressionLevel.Optimal))
                using (FileStream uncompressedFileStream = new FileStream(tempProgFileName, FileMode.Open))
                {
                    uncompressedFileStream.CopyTo(gzStream);
                }

                // The compressed bytes are kept in memory and the gzip temp file is removed; the
                // uncompressed temp file is deleted just after.
                file.File = System.IO.File.ReadAllBytes(tempGZFileName);
                System.IO.File.Delete(tempGZFileName);

                file.FileName = "Configuration.bin";
                file.TarPath = "";
                Files.Add(file);

                System.IO.File.Delete(tempProgFileName);

                ConfigurationService.DisplayStatus(70, "Compile Complete - Adding Images to Install Package");

                // Add Bitmaps to list of files to add to tar
                ImagesList images = serializer.GetImagesListCache();
                List<string> addedFiles = new List<string>();
                // Images are deduplicated by the file name of their device path. Two images that
                // both resolve to logo.png produce one /BinaryData/logo.png entry holding the
                // first image's data. Null entries are skipped.
                foreach (ImageInstance image in images)
                {
                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        throw new OperationCanceledException(cancellationTokenSource.Token);
                    }

                    if (image != null)
                    {
                        string shortName = System.IO.Path.GetFileName(image.GetDevicePath(serializer.Format, images));
                        if (addedFiles.Contains(shortName) == false)
                        {
                            if (ConfigurationService.CurrentClientService != null && ConfigurationService.CurrentClientService.ShouldAbortWork())
                            {
                                throw new TimeoutException("User Cancelled Task");
                            }

                            Files.Add(new FileDefinition
                            {
                                File = image.GetProcessedImageData(),
                                FileName = shortName,
                                TarPath = $"/BinaryData/"
                            });

                            addedFiles.Add(shortName);
                        }
                    }
                }

                ScreenApplicationInformation screenApp = ConfigurationService.CurrentConfiguration.GaugeAppConfiguration.ScreenApplicationInfo;
                int i = 0;
                // Boot logos are named after i, which counts only logos that were added. Logos
                // whose image is ImageInstance.Empty are skipped and take no number, so names run
                // 0, 1, 2 without gaps.
                foreach (ScreenApplicationBootLogo app in screenApp.RotateBootLogoCollection)
                {
                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        throw new OperationCanceledException(cancellationTokenSource.Token);
                    }
                    if (app.DeviceBootImageInstance != ImageInstance.Empty)
                    {
                        string ext = $"{i}.png";

                        // The shared bitmap is rotated to the screen orientation before encoding.
                        // After the entry is added, it is turned back by the complementary angle
                        // (90 then 270, 180 then 180, 270 then 90), a full turn that restores it.
                        // Any other orientation leaves it untouched.
                        if (screenApp.Orientation == Orientations.Normal_90)
                        {
                            app.DeviceBootImageInstanceBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                        }
                        else if (screenApp.Orientation == Orientations.Inverted_180)
                        {
                            app.DeviceBootImageInstanceBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                        }
                        else if (screenApp.Orientation == Orientations.Inverted_Normal_270)
                        {
                            app.DeviceBootImageInstanceBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                        }

                        // The entry defaults to GetProcessedImageData with a .png name. When JPEG
                        // images are enabled, both the data and the extension are replaced by a
                        // JPEG encoding of the rotated bitmap at the configured compression level.
                        FileDefinition fileDefinition = new FileDefinition
                        {
                            File = app.DeviceBootImageInstance.GetProcessedImageData(),
                        };

                        if (screenApp.UseJPEGImages)
                        {
                            //
                            // create JPG file data
                            ext = $"{i}.jpg";

                            using (MemoryStream ms = new())
                            {
                                JPEGHelperFunctions.SaveJPEG(app.DeviceBootImageInstanceBitmap, ms, screenApp.JPEGCompressionLevel);
                                fileDefinition.File = ms.ToArray();
                            }
                        }

                        fileDefinition.FileName = ext;
                        fileDefinition.TarPath = $"/BootLogo/";
                        Files.Add(fileDefinition);
                        // i advances only after a logo entry is added, which the empty check below
                        // relies on.
                        i++;

                        if (screenApp.Orientation == Orientations.Normal_90)
                        {
                            app.DeviceBootImageInstanceBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                        }
                        else if (screenApp.Orientation == Orientations.Inverted_180)
                        {
                            app.DeviceBootImageInstanceBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                        }
                        else if (screenApp.Orientation == Orientations.Inverted_Normal_270)
                        {
                            app.DeviceBootImageInstanceBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                        }
                    }
                }

                // If all logos were empty should still add a blank image including screenInfo file.
                if (i == 0)
                {
                    // The placeholder is a single black 32-bit ARGB pixel saved as PNG, named
                    // 0.png because i is still 0 here.
                    FileDefinition fileDefinition = new FileDefinition();

                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    bitmap.SetPixel(0, 0, System.Drawing.Color.Black);

                    using (MemoryStream ms = new())
                    {
                        bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        fileDefinition.File = ms.ToArray();
                    }

                    fileDefinition.FileName = $"{i}.png";
                    fileDefinition.TarPath = $"/BootLogo/";
                    Files.Add(fileDefinition);
                }

                // screenInfo is a flat byte record: the orientation's bytes, then the initial
                // value of Brightness.Day written twice, or 100 written twice when that variable
                // is missing.
                List<byte> screenInfoData = new List<byte>();
                screenInfoData.AddRange(BitConverter.GetBytes(screenApp.Orientation));

                // Add Backlights
                Variable backlight = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Variables.FindByName("Brightness.Day") as Variable;
                // FindByName's result is cast with as, so an entry that is not a Variable is
                // treated like a missing one and gets the defaults.
                if (backlight != null)
                {
                    screenInfoData.AddRange(BitConverter.GetBytes(backlight.InitialValueInt));
                    screenInfoData.AddRange(BitConverter.GetBytes(backlight.InitialValueInt));
                }
                else
                {
                    screenInfoData.AddRange(BitConverter.GetBytes(100));
                    screenInfoData.AddRange(BitConverter.GetBytes(100));
                }

                file = new()
                {
                    File = screenInfoData.ToArray(),
                    FileName = "screenInfo",
                    TarPath = $"/BootLogo/",
                };
                Files.Add(file);

                //
                // Rear View Camera
                var rearViewCameraSetup = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(val => val.ApplicationName == "VideoApp");
                // The rear-view record is written only when an application named VideoApp exists
                // and a device CAN port has the plug id that app selected. Otherwise no
                // /RearviewVideo/ entry is made.
                if (rearViewCameraSetup != null)
                {
                    var videoApp = rearViewCameraSetup.ApplicationDataEntity as RearViewCameraSetup;
                    CanPortId canPort = videoApp.CanPort;
                    var canPortDevice = ConfigurationService.CurrentConfiguration.DeviceConfiguration.DevicePortInformation.CANPorts.FirstOrDefault(device => device.CanPlugId == canPort);
                    if (canPortDevice != null)
                    {
                        // Fields follow in a fixed order with no separators, as BitConverter
                        // bytes. The port is written as its enum value minus one (1 becomes 0),
                        // and the baud rate as its index in baudRateStrings (-1 when absent). Then
                        // come the resistor, CAN id, mask, start and end bits, match value and
                        // video channel, and last a 1/0 flag that is 1 only for that one
                        // definition name.
                        List<byte> videoInfoData = new List<byte>();

                        videoInfoData.AddRange(BitConverter.GetBytes((int)canPort - 1)); //can port
                        videoInfoData.AddRange(BitConverter.GetBytes(Array.IndexOf(canPortDevice.baudRateStrings, canPortDevice.BaudRate))); //baud rate
                        videoInfoData.AddRange(BitConverter.GetBytes(Convert.ToInt32(videoApp.Resistor))); // resistor
                        videoInfoData.AddRange(BitConverter.GetBytes(videoApp.CanID)); //canid
                        videoInfoData.AddRange(BitConverter.GetBytes(videoApp.CanIDMask)); //cam
                        videoInfoData.AddRange(BitConverter.GetBytes(videoApp.StartBit)); //start bit
                        videoInfoData.AddRange(BitConverter.GetBytes(videoApp.EndBit)); //end bit
                        videoInfoData.AddRange(BitConverter.GetBytes(videoApp.MatchValue)); //match value
                        videoInfoData.AddRange(BitConverter.GetBytes(videoApp.VideoChannel)); //video channel
                        videoInfoData.AddRange(BitConverter.GetBytes(ConfigurationService.CurrentConfiguration.HardwareDefinition.DefinitionName == "PV780b-7K-T-POL" ? 1 : 0));
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // VideoMode 1 selects PAL and any other value NTSC. The widget's
                            // primitives are generated in boot-image mode, and its serialized
                            // bytes are appended after the numeric fields with no length prefix.
                            VideoWidget widget = new VideoWidget
                            {
                                Mirror = videoApp.Mirror,
                                Flip = videoApp.Flip,
                                Rotation = videoApp.Rotation,
                                VideoType = videoApp.VideoMode == 1 ? VideoWidget.VIDEO_PAL : VideoWidget.VIDEO_NTSC,
                                X = videoApp.X,
                                Y = videoApp.Y,
                                Width = videoApp.Width,
                                Height = videoApp.Height
                            };

                            widget.OnGenerateDrawingPrimitives(DrawingMode.BootImage, -1);
                            serializer.SerializeToStream(widget, ms, cancellationTokenSource);
                            videoInfoData.AddRange(ms.ToArray());
                        }

                        file = new()
                        {
                            File = videoInfoData.ToArray(),
                            FileName = "rearviewVideo",
                            TarPath = $"/RearviewVideo/",
                        };
                        Files.Add(file);
                    }
                }
                
                // Every customer extension is packaged under /CustomerExtensions/, but only
                // Application types get a line in StartCustomer.sh.
                if (config.CultureConfiguration.CustomerExtensions.Count > 0)
                {
                    string StartCustomerHeader = "#Start Customer Extensions\n";
                    StringBuilder sbStartCustomerFile = new StringBuilder(StartCustomerHeader);

                    foreach (var customerFile in config.CultureConfiguration.CustomerExtensions)
                    {
                        if (customerFile.ResourceType == CustomerExtensionType.Application)
                        {
                            // Each line starts the extension from its installed path with its
                            // arguments in the background. An extension named logger with
                            // arguments -v gives:
                            // /fs/etfs/config/current/CustomerExtensions/logger -v  &
                            sbStartCustomerFile.Append($"{ @"/fs/etfs/config/current/CustomerExtensions/" + customerFile.Name } " + $"{customerFile.Arguements}" + "  &\n");
                        }
                        Files.Add(new()
                        {
                            File = customerFile.FileData,
                            FileName = customerFile.Name,
                            TarPath = "/CustomerExtensions/"
                        });
                    }

                    // Only add the Startup File too if we need one
                    if (sbStartCustomerFile.ToString() != StartCustomerHeader)
                    {
                        Files.Add(new()
                        {
                            File = Encoding.UTF8.GetBytes(sbStartCustomerFile.ToString()),
                            FileName = "StartCustomer.sh",
                            TarPath = "/CustomerExtensions/"
                        });
                    }
                }

                // The hardware definition's extra install files are added as they are, keeping
                // their own names and tar folders.
                Files.AddRange(config.HardwareDefinition.AdditionalInstallFiles);

                // The Storyboard application is found by its ApplicationTypes name. The as cast
                // leaves sbConfig null, and the step is skipped, when its entity is not
                // StoryboardData.
                var sbConfig = ConfigurationService.CurrentConfiguration.ProgrammingConfiguration.Applications.FirstOrDefault(x => x.ApplicationName == ApplicationTypes.Storyboard.ToString())?.ApplicationDataEntity as StoryboardData;
                if (sbConfig != null)
                {
                    ConfigurationService.DisplayStatus(75, "Adding Storyboard Files to the Install Package");
                    AddStoryboardFiles(Files, sbConfig);
                }

                // Add extra config information thats useful for an AppUpdate or just a mistake proofing thing
                GenerateConfigInfoData(Files, serializer);

                // Order the applications as the hardware definition lists them, then add the remaining ones
                List<ApplicationInformation> applicationList = new List<ApplicationInformation>();
                // Matching by name yields the hardware definition's order, and unmatched
                // applications follow in configuration order. With hardware order B, A and
                // configured A, B, C, the result is B, A, C.
                foreach (HardwareApplication hwApp in config.HardwareDefinition.Applications)
                {
                    foreach (ApplicationInformation appInfo in config.ProgrammingConfiguration.Applications)
                    {
                        if (hwApp.ApplicationName == appInfo.ApplicationName)
                        {
                            applicationList.Add(appInfo);
                        }
                    }
                }

                foreach (ApplicationInformation appInfo in config.ProgrammingConfiguration.Applications)
                {
                    if (!applicationList.Contains(appInfo))
                    {
                        applicationList.Add(appInfo);
                    }
                }
                ConfigurationService.DisplayStatus(75, "Compile Complete - Adding Legacy Files to Install Package");
                // Only applications linked to a hardware application generate device files, each
                // appending its own entries to Files and receiving the shared serializer.
                foreach (ApplicationInformation appInfo in applicationList)
                {
                    if (appInfo.HardwareApplication != null)
                    {
                        if (ConfigurationService.CurrentClientService != null && ConfigurationService.CurrentClientService.ShouldAbortWork())
                        {
                            throw new TimeoutException("User Cancelled Task");
                        }
                        appInfo.HardwareApplication.GenerateDeviceConfiguration(config, serializer, Files);
                    }
                }

                // Two manifests cover every entry gathered so far. The protobuf PackageManifest
                // holds raw MD5 bytes and archive-relative paths; the JSON Manifest holds hex
                // hashes and destination paths. Neither lists itself, since both are added after
                // the loop.
                PackageManifest pm = new PackageManifest();
                Manifest manifest = new Manifest();

                using (MD5 md5 = MD5.Create())
                {
                    foreach (FileDefinition fd in Files)
                    {
                        PackageManifestItem item = new PackageManifestItem();
                        // One leading slash is dropped: /BootLogo/ with 0.png becomes
                        // BootLogo/0.png, while an empty TarPath leaves just the name, such as
                        // Configuration.bin.
                        item.FilePathName = Path.Combine(fd.TarPath, fd.FileName);
                        if (item.FilePathName.Length > 1 && item.FilePathName.StartsWith("/"))
                        {
                            item.FilePathName = item.FilePathName.Substring(1);
                        }

                        // Hash the file contents
                        item.MD5Hash = MD5.HashData(fd.File);
                        pm.FileList.Add(item);

                        // Manifest version
                        var hex = new StringBuilder();

                        // Each hash byte becomes two lowercase hex digits, so the 16-byte MD5
                        // gives a 32-character string.
                        for (int c = 0; c < item.MD5Hash.Length; c++)
                        {
                            hex.Append(item.MD5Hash[c].ToString("x2"));
                        }

                        // The destination is PathToConfigInTarFile followed by TarPath with
                        // leading slashes trimmed and then FileName, for example
                        // PathToConfigInTarFile + BootLogo/0.png.
                        string destPath = $"{((DisplayHardwareDefinitionBase)config.HardwareDefinition).PathToConfigInTarFile}{fd.TarPath.TrimStart('/')}{fd.FileName}";

                        manifest.Files.Add(new ManifestFile { DestPath = destPath, MD5 = hex.ToString() });
                    }

                    file.File = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(manifest, Formatting.Indented));
                    file.FileName = "config.manifest.json";
                    // Because this folder starts with nvdata, AddTarFiles writes the JSON manifest
                    // from the archive root rather than under PathToConfigInTarFile.
                    file.TarPath = "nvdata/";
                    Files.Add(file);
                }
                using (MemoryStream stream = new MemoryStream())
                {
                    // protobuf-net writes the PackageManifest. With an empty TarPath, AddTarFiles
                    // places this entry directly under PathToConfigInTarFile.
                    Serializer.Serialize(stream, pm);
                    file.File = stream.ToArray();
                }
                file.FileName = "PackageManifest.pbuff";
                file.TarPath = "";
                Files.Add(file);
            }

            // The archive is built in a temp file and copied to outputStream only after CreateTar
            // has finished and closed it.
            string tempFileName = ConfigurationPath.GetTempFileName();

            using (FileStream destinationFileStream = new FileStream(tempFileName, FileMode.Create))
            {
                ConfigurationService.DisplayStatus(90, "Compile Complete - Completing Install Package");

                // CreateTar disposes the stream it is given, which completes the gzip and tar
                // output. The outer using's later Dispose of the same FileStream has no further
                // effect.
                CreateTar(destinationFileStream, Files, config);

                EntityBase.SuspendChangeNotification = false;
            }
          
            using (FileStream uncompressedFileStream = new FileStream(tempFileName, FileMode.Open))
            {
                uncompressedFileStream.CopyTo(outputStream);
            }
            System.IO.File.Delete(tempFileName);
            }
            finally
            {
                EntityBase.SuspendChangeNotification = false;
            }
        }

        /// <summary>
        /// Adds /configurationInfo/ConfigurationInformation.bin, serialized from a copy of the
        /// current configuration information with the shared serializer's optimized format switched
        /// off.
        /// </summary>
        private static void GenerateConfigInfoData(List<FileDefinition> files, EntityDataSerializer serializer)
        {
            EntityBase.SuspendChangeNotification = true;
            // OptimizedFormat is turned off only for this entity and set back to true afterwards,
            // whatever it was before, so later users of the serializer see it on.
            serializer.OptimizedFormat = false;
            FileDefinition file = new();

            var configInfo = ConfigurationService.CurrentConfiguration.ConfigurationInformation.Copy();

            using (var ms = serializer.SerializeEntity(configInfo))
            {
                file.File = ms.ToArray();
            }

            file.FileName = "ConfigurationInformation.bin";
            file.TarPath = $"/configurationInfo/";
            files.Add(file);

            serializer.OptimizedFormat = true;
            EntityBase.SuspendChangeNotification = false;
        }

        /// <summary>
        /// Wraps the name, folder and data in a FileDefinition and appends it. A null list is
        /// ignored; null or empty data is still added but later left out when the archive is
        /// written.
        /// </summary>
        public static void AddFileToTarList(List<FileDefinition> files, string name, string path, byte[] data)
        {
            if (files == null)
            {
                return;
            }
            FileDefinition fileDef = new FileDefinition
            {
                File = data,
                FileName = name,
                TarPath = path
            };

            files.Add(fileDef);
        }

        /// <summary>
        /// Takes ownership of dataStream: the nested usings close the tar stream, then the gzip
        /// stream, then dataStream, so both layers are complete on return. One abort check runs
        /// before any entry is written.
        /// </summary>
        private static void CreateTar(Stream dataStream, List<FileDefinition> files, ConfigurationRoot config)
        {
            using (Stream outputStream = dataStream)
            using (GZipOutputStream gzoStream = new GZipOutputStream(outputStream))
            using (TarOutputStream tarOutputStream = new TarOutputStream(gzoStream, Encoding.UTF8))
            {
                if (ConfigurationService.CurrentClientService != null && ConfigurationService.CurrentClientService.ShouldAbortWork())
                {
                    throw new TimeoutException("User Cancelled Task");
                }

                AddTarFiles(files, tarOutputStream, (DisplayHardwareDefinitionBase)config.HardwareDefinition);

                return;
            }
        }

        /// <summary>
        /// TarPath is used as a literal prefix to FileName, so it must end in a slash for the file
        /// to land inside that folder.
        /// </summary>
        private static void AddTarFiles(List<FileDefinition> _filesToAdd, TarOutputStream tarOutputStream, DisplayHardwareDefinitionBase def)
        {
            // Add files to tar
            foreach (FileDefinition f in _filesToAdd)
            {
                // Entries with null or zero-length data are skipped, so no empty member is ever
                // written to the archive.
                if (f.File == null || f.File.Length == 0)
                {
                    continue;
                }

                string tarName2 = f.TarPath + f.FileName;
                var size = f.File.Length;
                TarEntry tarEntry = TarEntry.CreateTarEntry(tarName2);

                string SimpilfiedPath = "";
                // Only one leading slash is removed, and only when TarPath is longer than one
                // character. "/" stays "/", while "/storyboard/" becomes "storyboard/".
                if (f.TarPath.Length > 1 && f.TarPath.StartsWith("/"))
                {
                    SimpilfiedPath = f.TarPath.Substring(1);
                }
                else
                {
                    SimpilfiedPath = f.TarPath;
                }

                // Paths starting with tmp or nvdata are written from the archive root; all others,
                // including an empty TarPath, go under PathToConfigInTarFile. nvdata/ +
                // config.manifest.json stays as it is, while /BootLogo/ + 0.png becomes
                // PathToConfigInTarFile + BootLogo/0.png.
                if (SimpilfiedPath.StartsWith("tmp") == true
                    || SimpilfiedPath.StartsWith("nvdata") == true)
                {
                    tarEntry.Name = SimpilfiedPath + f.FileName;
                }
                else
                {
                    tarEntry.Name = def.PathToConfigInTarFile + SimpilfiedPath + f.FileName;
                }

                tarEntry.TarHeader.Mode = 511; //Filesystem permissions 0777 in octal.
                // The size must be set before PutNextEntry, because the header carrying it is
                // written then. Exactly that many bytes are written before CloseEntry.
                tarEntry.Size = size;
                tarOutputStream.PutNextEntry(tarEntry);
                tarOutputStream.Write(f.File, 0, size);
                tarOutputStream.CloseEntry();
            }
        }

        /// <summary>
        /// Runs the configured Storyboard executable to export the project to a .gapp file beside
        /// it. It then packages the project folder's files under /storyboard/, using paths relative
        /// to that folder.
        /// </summary>
        public static void AddStoryboardFiles(List<FileDefinition> files, StoryboardData sbData)
        {
            // The method returns early only when both locations are empty. If just one is set, the
            // export is still attempted, and any resulting exception is wrapped below.
            if (string.IsNullOrEmpty(sbData.StoryboardProjectLocation)
                && string.IsNullOrEmpty(sbData.StoryboardExeLocation))
            {
                return; // we didnt get what we needed, we will not add the packaged file, but this isnt an error perse (not worth a dialog or whatever)
            }

            try
            {
                string storyboardFolder = Path.GetDirectoryName(sbData.StoryboardProjectLocation);
                string sbName = Path.GetFileNameWithoutExtension(sbData.StoryboardProjectLocation);
                // For a project at C:\proj\demo.gde, the export writes C:\proj\demo.gapp in the
                // same folder, so the .gapp is picked up by the file scan below.
                string gappOutputLocation = Path.Combine(storyboardFolder, $"{sbName}.gapp");

                // runs storyboard to create proper files
                Process myProcess = new Process();
                myProcess.StartInfo.FileName = Path.Combine(sbData.StoryboardExeLocation);
                myProcess.StartInfo.ArgumentList.Add("-application");
                myProcess.StartInfo.ArgumentList.Add("com.crank.gdt.ui.gappexport");
                myProcess.StartInfo.ArgumentList.Add("-nosplash");
                myProcess.StartInfo.ArgumentList.Add($"model={sbData.StoryboardProjectLocation}");
                myProcess.StartInfo.ArgumentList.Add($"output={gappOutputLocation}");

                myProcess.StartInfo.CreateNoWindow = true;
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.RedirectStandardError = true;
                myProcess.Start();
                // The exit code is never read and the redirected stderr is discarded, so a failed
                // export is not detected here and any existing files are packaged as they are.
                myProcess.StandardError.ReadToEnd();
                // Stderr is drained before waiting, since a child process blocked on a full
                // redirected pipe would otherwise never exit.
                myProcess.WaitForExit();

                // The trailing backslash makes the Replace below strip the folder and its
                // separator, so C:\proj\images\a.png becomes images/a.png.
                storyboardFolder += "\\";
                // Top-level files are taken except dot-files and .gde files. Subfolders whose
                // names don't start with a dot are taken whole and recursively, with no filter on
                // the files inside them.
                List<string> filepaths = new(
                    Directory.GetFiles(storyboardFolder, "*.*", SearchOption.TopDirectoryOnly)
                    .Where(x => !Path.GetFileName(x).StartsWith(".") && !Path.GetExtension(x).Equals(".gde"))
                    );
                foreach (string directory in Directory.GetDirectories(storyboardFolder).Where(x => !Path.GetFileName(x).StartsWith(".")))
                {
                    filepaths.AddRange(Directory.GetFiles(directory, "*.*", SearchOption.AllDirectories));
                }

                // adds all files from the project folder to the package
                foreach (string file in filepaths)
                {
                    FileDefinition sbFile = new();
                    using (FileStream fileStream = new(file, FileMode.Open, FileAccess.Read))
                    {
                        using (MemoryStream ms = new())
                        {
                            fileStream.CopyTo(ms);
                            sbFile.File = ms.ToArray();
                        }
                    }

                    sbFile.FileName = file.Replace(storyboardFolder, "").Replace('\\', '/');
                    sbFile.TarPath = "/storyboard/";
                    files.Add(sbFile);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message + Environment.NewLine + Environment.NewLine + "Please check your settings in the Storyboard Application Panel.", ex);
            }
        }
    }
}
