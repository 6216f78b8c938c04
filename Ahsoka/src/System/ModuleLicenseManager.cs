/*
 * Decides which module licenses apply on this device. On the first IsLicensed or GetLicenseID
 * call, the factory license file is read as a protobuf record holding a payload and its signature.
 * The payload is checked against the embedded RSA public key, decoded into a license list, and
 * kept only if its DeviceId matches the hardware's. CreateLicenseFile produces the same format
 * from a private key.
 */
using Ahsoka.Properties;
using Ahsoka.System.Hardware;
using Ahsoka.Utility;
using ProtoBuf;
using System.IO;
using LanbeTro.Core.DataTransferObjects;
using System.Collections.Generic;
using System.Linq;

namespace Ahsoka.System
{
    public static class ModuleLicenseManager
    {
        /// <summary>
        /// Null until the first query; after that, queries reuse it, and only another
        /// InitWithPublicKey call replaces it.
        /// </summary>
        private static ModuleLicenseList validLicenses;

        /// <summary>
        /// Matches LicenseId exactly and case-sensitively against the cached list.
        /// </summary>
        public static bool IsLicensed(string licenseID)
        {
            if (validLicenses == null)
            {
                InitWithPublicKey(Resources.ModuleLicensePublicKeyPEM);
            }

            return validLicenses.Licenses.Any(x => x.LicenseId == licenseID);
        }

        /// <summary>
        /// Returns the id of the first license with that name, or null when none matches.
        /// </summary>
        public static string GetLicenseID(string licenseName)
        {
            if (validLicenses == null)
            {
                InitWithPublicKey(Resources.ModuleLicensePublicKeyPEM);
            }

            var licenseInfo = validLicenses.Licenses.FirstOrDefault(x => x.LicenseName == licenseName);
            return licenseInfo?.LicenseId;
        }

        internal static void InitWithPublicKey(string publieyKeyPEM)
        {
            var factoryPath = SystemInfo.HardwareInfo.TargetPathInfo.GetFactoryPath(FactoryPaths.ModuleLicenseFile);
            // With no license file, the cache holds an empty list, so IsLicensed returns false and
            // GetLicenseID returns null.
            if (!File.Exists(factoryPath))
            {
                validLicenses = new ModuleLicenseList() { Licenses = new List<ModuleLicense>() };
                return;
            }

            using (var ms = new MemoryStream(File.ReadAllBytes(factoryPath)))
            {
                var licenseInfo = Serializer.Deserialize<ModuleLicenseInfo>(ms);

                // The signature must cover exactly the LicenseData bytes, and a 2048-bit key size
                // is given on both sides.
                bool signatureValid = RSAEncryption.VerifyDataSignature(licenseInfo.Signature, licenseInfo.LicenseData, publieyKeyPEM, 2048);

                // A failed signature check replaces the cache with a fresh ModuleLicenseList, and
                // none of the file's licenses are used.
                if (!signatureValid)
                {
                    validLicenses = new ModuleLicenseList();
                    return;
                }

                using (var ms2 = new MemoryStream(licenseInfo.LicenseData))
                {
                    validLicenses = Serializer.Deserialize<ModuleLicenseList>(ms2);
                    // The device check uses the DeviceId inside the signed payload, not the outer
                    // record's copy, and compares it as text with the factory device id's string
                    // form.
                    if (validLicenses.DeviceId != SystemInfo.HardwareInfo.FactoryInfo.DeviceId.ToString())
                    {
                        validLicenses = new ModuleLicenseList();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Each dictionary key becomes a LicenseId and its value a LicenseName. The stream is
        /// returned with its position at the end after Serialize, so a caller must rewind it before
        /// reading.
        /// </summary>
        internal static MemoryStream CreateLicenseFile(string privateKey, string deviceID, Dictionary<string, string> licenseValues)
        {
            ModuleLicenseList licenseList = new ModuleLicenseList()
            {
                DeviceId = deviceID,
                Licenses = new List<ModuleLicense>()
            };

            foreach (var kvp in licenseValues)
            {
                licenseList.Licenses.Add(new ModuleLicense()
                {
                    LicenseId = kvp.Key,
                    LicenseName = kvp.Value
                });
            }

            var listStream = new MemoryStream();
            Serializer.Serialize(listStream, licenseList);

            // The outer DeviceId is also stored, but InitWithPublicKey checks only the one inside
            // the signed payload.
            var licenseInfo = new ModuleLicenseInfo()
            {
                LicenseData = listStream.ToArray(),
                Signature = RSAEncryption.GetSignatureWithKey(listStream.ToArray(), privateKey, 2048),
                DeviceId = deviceID
            };

            var stream = new MemoryStream();
            Serializer.Serialize(stream, licenseInfo);

            return stream;
        }
    }
}
