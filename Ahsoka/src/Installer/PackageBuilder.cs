using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;
using Ahsoka.Services.Device;
using Ahsoka.Services.Install;
using Ahsoka.Services.LayerManager;
using Ahsoka.System;
using Ahsoka.Utility;
using LanbeTro.Core.DataTransferObjects;
using ProtoBuf;

namespace Ahsoka.Installer
{


    /// <summary>
    /// Signed PackageHeader with a signature section
    /// </summary>
    public class PackageContents : PackageHeader
    {

        #region Properties
        internal Stream ContentsStream { get; set; }

        /// <summary>
        /// Signature section of the package that stores signature and headerCRC
        /// </summary>
        public byte[] SignatureData { get; internal set; }

        public bool IsSignatureValid { get; internal set; }

        public uint HeaderCRC { get; internal set; }

        /// <summary>
        /// Contains the RSA private key during the extraction process to decrypt the protected header fields and the signature
        /// </summary>
        internal string PrivateKey { get; set; }
        #endregion

        [Newtonsoft.Json.JsonConstructor]
        public PackageContents()
        {
        }

        /// <summary>
        /// Reads from the package stream, populates the package struct and returns as a PackageContents to facilitate decyption and extracting packagecomponents.
        /// </summary>
        /// <param name="packageStream"></param>
        /// <returns></returns>
        public static PackageContents ReadPackageContents(Stream packageStream, string privateKey)
        {
            using (BinaryReader reader = new BinaryReader(packageStream, Encoding.UTF8, true))
            {
                //Read Package Contents
                int headerSize = reader.ReadInt32();
                MemoryStream header = new MemoryStream(reader.ReadBytes(headerSize));

                //Read Proto Message
                var protoData = Serializer.Deserialize<PackageHeader>(header);

                //Load updated information
                PackageContents contents = JsonUtility.Deserialize<PackageContents>(JsonUtility.Serialize(protoData));

                //Decrypt sensitive data
                contents.PrivateKey = privateKey;
                if (contents.PrivateKey != null)
                {
                    if (protoData.SecurityModelNumberData?.Length > 0)
                        contents.SecurityModelNumber = Encoding.UTF8.GetString(RSAEncryption.DecryptWithPEMKey(protoData.SecurityModelNumberData, privateKey, 2048));

                    if (protoData.SecurityPassKeyData?.Length > 0)
                        contents.SecurityPassKey = Encoding.UTF8.GetString(RSAEncryption.DecryptWithPEMKey(protoData.SecurityPassKeyData, privateKey, 2048));

                    if (protoData.SecuritySerialNumberData?.Length > 0)
                        contents.SecuritySerialNumber = Encoding.UTF8.GetString(RSAEncryption.DecryptWithPEMKey(protoData.SecuritySerialNumberData, privateKey, 2048));
                }

                //Read Payload
                contents.ContentsStream = packageStream;

                //Read Signature Data
                contents.SignatureData = reader.ReadBytes(256);
                long dataSectionStart = packageStream.Position;

                //Update Component Offsets
                foreach (var component in contents.Components)
                {
                    component.DataFileOffset = dataSectionStart;
                    dataSectionStart += component.DataSize;
                }

                try
                {
                    //Validate Signature
                    var cleartextSignature = RSAEncryption.DecryptWithPEMKey(contents.SignatureData, privateKey, 2048);

                    contents.HeaderCRC = BitConverter.ToUInt32(cleartextSignature);
                    contents.IsSignatureValid = contents.HeaderCRC == Crc32.CalculateCrc32(header, true, -1);
                }
                catch (Exception)
                {
                    Console.WriteLine($"Signature could not be validated");
                }
                return contents;
            }
        }
    }

    /// <summary>
    /// Protobuf-enabled header information for a package file
    /// </summary>
    [ProtoContract(IgnoreUnknownSubTypes = true)]
    public class PackageHeader
    {

        /// <summary>
        /// Global ID for the package
        /// </summary>
        [JsonIgnore]
        [ProtoMember(9, IsRequired = true)]
        public Guid ApplicationId { get; set; } = Guid.Empty;

        /// <summary>
        /// The platform family that the package targets
        /// </summary>
        [ProtoMember(3)]
        public PlatformFamily PlatformFamily { get; set; }

        /// <summary>
        /// Optional - Describes the name for the platform variant of the target device. Typically this is the model name. 
        /// This is required when using a signed package.
        /// </summary>
        [ProtoMember(4)]
        public string PlatformQualifier { get; set; }

        /// <summary>
        /// The security mode to change to when running this package.
        /// 
        /// * Insecure - Attempting token generation or refresh will result in an error and channel messages will not be signed. Results in the equivalent of a developer device.
        /// 
        /// * ChangeEMC - For use in the assembly line to set the EMC. Prevents unlocking pass key. After one EMC change restricts to Normal mode.
        /// 
        /// * RemoteToken - Required to be able to provide consent. A fresh install will use the firmware provided pass key and will allow for setting the EMC.
        /// 
        /// * Normal - Pass key is available to unlock secure mode. Resets security configuration to factory defaults.
        /// 
        /// When a package tries to set a different security mode than the package allows an error will occur.
        /// </summary>
        [ProtoMember(5), DefaultValue(SecurityModes.None)]
        public SecurityModes SecurityMode { get; set; }

        /// <summary>
        /// The RSA-encrypted pass key used for package signing verification and access (Encrypted by public key to constrain packages to a targeted hardware family)
        /// </summary>
        [ProtoMember(6)]
        [JsonIgnore]
        internal byte[] SecurityPassKeyData { get; set; }

        public string SecurityPassKey { get; set; }

        /// <summary>
        /// The RSA-encrypted model number which is an alternate field that can replace platform qualifier (Encrypted by public key to constrain packages to a targeted hardware family)
        /// </summary>
        [ProtoMember(7)]
        [JsonIgnore]
        internal byte[] SecurityModelNumberData { get; set; }

        public string SecurityModelNumber { get; set; }

        /// <summary>
        /// The RSA-encrypted serial number that is an alternate field that can hold the device serialnumber. 
        /// (Encrypted by public key to constrain packages to a targeted hardware family and can later filter by serial number)
        /// </summary>
        [ProtoMember(8)]
        [JsonIgnore]
        internal byte[] SecuritySerialNumberData { get; set; }

        public string SecuritySerialNumber { get; set; }

        /// <summary>
        /// The type of the package
        /// </summary>
        [ProtoMember(1), DefaultValue(PackageType.opvEncrypted)]
        public PackageType PackageType { get; set; } = PackageType.opvEncrypted;

        /// <summary>
        /// The binary structure of the package
        /// </summary>
        [ProtoMember(2), DefaultValue(1)]
        public int PackageStructureVersion { get; set; } = 1;

        [ProtoMember(100, IsRequired = true)]
        public List<PackageComponent> Components { get; set; } = new List<PackageComponent>();
    }

    /// <summary>
    /// A protobuf-serializable package component to be added to the package
    /// </summary>
    [ProtoContract]
    public class PackageComponent
    {


        /// <summary>
        /// The type of the component
        /// </summary>
        [ProtoMember(1)]
        internal string ComponentTypeId { get; set; }

        /// <summary>
        /// The version of the individual component where applicable
        /// </summary>
        [ProtoMember(2)]
        public string Version { get; set; }

        /// <summary>
        /// Component data size
        /// </summary>
        [ProtoMember(3)]
        public long DataSize { get; set; }

        /// <summary>
        /// Component data crc
        /// </summary>
        [ProtoMember(4)]
        public uint DataCrc { get; set; }

        /// <summary>
        /// A dictionary of key/value string pairs holding additional information
        /// </summary>
        [ProtoMember(5, IsRequired = true)]
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
        #region Properties Not Serialized

        /// <summary>
        /// The type of the component decoded to a Guid
        /// </summary>
        public Guid ComponentType
        {
            get => Guid.Parse(ComponentTypeId);
            set => ComponentTypeId = value.ToString();
        }

        /// <summary>
        /// The data for the component
        /// </summary>
        public Stream Data { get; set; }

        /// <summary>
        /// The file offset where the data for a component can be found
        /// </summary>
        internal long DataFileOffset { get; set; }
        #endregion
    }
}
