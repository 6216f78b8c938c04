/*
 * A package is built in memory as header bytes, 64-byte table entries, each component's data and
 * the signature trailer, and then copied to the output. Reading goes the other way: the header and
 * table come from offset 0, and each component's data from its entry's DataOffset.
 * CreateInstallComponents fills DataSize, DataOffset and DataCrc on the caller's component objects
 * before any table entry is written. RepackPV2ClearFormat chains the two steps: it reads and
 * decrypts every component, then rebuilds the package with encryption turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using IxtaTix.Core.Framework;

namespace IxtaTix.Core.NextGenPackage
{
    /// <summary>
    /// Reads and writes install packages: the InstallPackage header, the component table, the
    /// component data (AES encrypted unless the header says Unencrypted) and a signature trailer
    /// ([signature][int32 signature length], length 0 when unsigned). The signature is RSA/SHA-256
    /// over everything before it.
    /// </summary>
    public static class NextGenPackageUtility
    {
        /// <summary>The TypeID of an install package header (the hash of "InstallPackage").</summary>
        public static readonly int BinaryIdentifierInstallPackage = HashCode32.GetHashCode32(nameof(InstallPackage));

        /// <summary>PV1 packages carry the same install package header.</summary>
        public static readonly int BinaryIdentifierPV1 = BinaryIdentifierInstallPackage;

        /// <summary>The project's package key (public half), used to encrypt data only the device reads.</summary>
        public const string PublicKey = "<RSAKeyValue><Modulus>trphAJoWBzIg3UhUqw9w0ro9I5G5XQ3+bUaTbGjejjtN5VwRaqajP9C0D8ZXLwvubn2dJ9HyMeLLQe3VJL7Gzat/9HRT1FqvhmUqwlS7Gq2vH2R/C822le9AoR0YPDmCI3C6DYzD/x2hUwtIfi7PwL6nXOHt/SVGYbkFDrgVwBvIqvYJTj+dWYhpYmb/U4KmIO7WM10lkB9fo6NHozgn4uVHCeUeU+mTRXq9QNP8ZEVBaa5pXwU+Q2bIJ/dMT0Z9ezGog1zCUmm+jPWCB6whCk7cweSXcAnVhIAfm2grulG/2W00dQcMO+vzYJIs3z5+XRQQjNCDyhgKat9R/tixWQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        // The project's key for component data.
        static readonly byte[] ContentKey = { 0xC7, 0xAE, 0xF9, 0x27, 0x60, 0x65, 0x0C, 0xA4, 0x3F, 0x62, 0x36, 0x7A, 0x48, 0x27, 0x74, 0x0E, 0x2D, 0x0E, 0x52, 0x6B, 0x05, 0xDA, 0x65, 0x50, 0x04, 0xC3, 0xE1, 0x7A, 0x2B, 0x57, 0x30, 0x99 };

        /// <summary>
        /// Equals Marshal.SizeOf of InstallPackage: NumberOfComponents at offset 660 plus its 4
        /// bytes. The component table starts right after it.
        /// </summary>
        const int HeaderSize = 664;
        /// <summary>
        /// Matches the FieldOffset of InstallPackage.SecurityMode, so the mode can be patched in
        /// raw header bytes without marshalling.
        /// </summary>
        const int SecurityModeOffset = 16;

        /// <summary>
        /// Returns a new array of the struct's unmanaged size (664 bytes for InstallPackage), laid
        /// out by its StructLayout and FieldOffset attributes.
        /// </summary>
        public static byte[] GetStructBytes<T>(T structure) where T : struct
        {
            var bytes = new byte[Marshal.SizeOf<T>()];
            // Pinning keeps the array from moving while StructureToPtr writes through its raw
            // address; the handle is freed in finally even when marshalling throws.
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                // false because the buffer is new, so there is no earlier content to free.
                Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return bytes;
        }

        /// <summary>
        /// The reverse of GetStructBytes. bytes must hold at least Marshal.SizeOf&lt;T&gt;() bytes,
        /// since the struct is read straight from the array's address.
        /// </summary>
        public static T ByteArrayToStructure<T>(byte[] bytes) where T : struct
        {
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return Marshal.PtrToStructure<T>(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Writes a package: startOfFileBytes (the header), then the component table and data.
        /// Sizes, offsets and CRCs of the components are filled in here.
        /// </summary>
        public static void CreateInstallComponents<T>(Stream output, List<KeyValuePair<T, Stream>> components, List<byte> startOfFileBytes, bool encryptContents = true, X509Certificate2 signingCertificate = null) where T : IInstallComponent
        {
            var header = startOfFileBytes.ToArray();
            // The mode is read from and written back to the copied header, so startOfFileBytes
            // itself is not changed.
            var mode = (SecurityModes)BitConverter.ToInt32(header, SecurityModeOffset);
            mode = encryptContents ? mode & ~SecurityModes.Unencrypted : mode | SecurityModes.Unencrypted;
            // Example: ModelNumberLocked (4) with encryptContents false and no certificate gives 4
            // | 16 = 20, with Asymmetric cleared, so the flags describe the data actually written.
            mode = signingCertificate != null ? mode | SecurityModes.Asymmetric : mode & ~SecurityModes.Asymmetric;
            BitConverter.GetBytes((int)mode).CopyTo(header, SecurityModeOffset);

            var datas = new List<byte[]>();
            // Data starts after the table of Size bytes per component: a 664-byte header with 3
            // components puts the first DataOffset at 664 + 3 × 64 = 856.
            long offset = header.Length + components.Sum(x => (long)x.Key.Size);
            foreach (var (component, stream) in components)
            {
                var clear = new MemoryStream();
                // Each source stream is copied from its current position to its end, so the caller
                // must position it first.
                stream.CopyTo(clear);
                // Encrypt adds a 16-byte IV and PKCS7 padding: 100 clear bytes become 16 + 112 =
                // 128, so the next offset is 856 + 128 = 984.
                var data = encryptContents ? Encrypt(clear.ToArray()) : clear.ToArray();
                // The CRC is taken over the clear bytes in both modes, so it checks the data after
                // decryption.
                component.DataCrc = Crc32(clear.ToArray());
                component.DataSize = data.Length;
                // These set values on the caller's component objects. ToEntry runs only after this
                // loop, so copies made for non-PV2 components carry the values.
                component.DataOffset = offset;
                offset += data.Length;
                datas.Add(data);
            }

            var package = new MemoryStream();
            var writer = new BinaryWriter(package);
            writer.Write(header);
            foreach (var component in components.Select(x => x.Key))
            {
                ToEntry(component).Write(writer);
            }
            // BinaryWriter.Write(byte[]) writes raw bytes with no length prefix, so each block
            // sits exactly at its DataOffset, in table order.
            datas.ForEach(writer.Write);

            // The signature covers the header, the table and all component data.
            var signature = signingCertificate == null ? Array.Empty<byte>() : Sign(package.ToArray(), signingCertificate);
            writer.Write(signature);
            // The length comes last so a reader can find the signature from the end; an unsigned
            // package ends in four zero bytes.
            writer.Write(signature.Length);
            writer.Flush();
            package.Position = 0;
            package.CopyTo(output);
        }

        /// <summary>
        /// The header and component table at the start of the stream, or null when the stream is
        /// too short to hold them.
        /// </summary>
        public static Tuple<InstallPackage, List<IInstallComponent>> GetHeaderDataFromBytes(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var headerBytes = new byte[HeaderSize];
            // With false, ReadAtLeast returns a short count at end of stream instead of throwing,
            // so a stream under 664 bytes gives null.
            if (stream.ReadAtLeast(headerBytes, HeaderSize, false) < HeaderSize)
            {
                return null;
            }

            var header = ByteArrayToStructure<InstallPackage>(headerBytes);
            var components = new List<IInstallComponent>();
            // The reader is not disposed, so the caller's stream stays open. Entries are read
            // right after the header, 64 bytes each.
            var reader = new BinaryReader(stream);
            try
            {
                for (int i = 0; i < header.NumberOfComponents; i++)
                {
                    components.Add(PV2InstallComponent.Read(reader));
                }
            }
            catch (EndOfStreamException)
            {
                // A table cut short by the end of the stream gives null, just as a short header
                // does.
                return null;
            }

            return Tuple.Create(header, components);
        }

        /// <summary>The signature trailer of a package (empty when it is unsigned).</summary>
        public static byte[] GetPackageSignature(Stream stream)
        {
            var reader = new BinaryReader(stream);
            stream.Seek(-4, SeekOrigin.End);
            var length = reader.ReadInt32();
            // Example: a 256-byte signature followed by the int 256 makes this seek land 260 bytes
            // before the end. A length of 0 reads an empty array.
            stream.Seek(-4 - length, SeekOrigin.End);
            return reader.ReadBytes(length);
        }

        /// <summary>
        /// Rewrites a package with clear (unencrypted) component data, signed with the given
        /// certificate.
        /// </summary>
        public static void RepackPV2ClearFormat(Stream input, Stream output, IProgress<int> progress, X509Certificate2 signingCertificate)
        {
            // Throws when the header or the table can't be read.
            var (header, entries) = GetHeaderDataFromBytes(input) ?? throw new InvalidDataException("Invalid install package.");
            // Data whose Unencrypted flag is already set is copied as it is.
            bool encrypted = !header.SecurityMode.HasFlag(SecurityModes.Unencrypted);

            var components = new List<KeyValuePair<PV2InstallComponent, Stream>>();
            foreach (var entry in entries)
            {
                input.Seek(entry.DataOffset, SeekOrigin.Begin);
                // Only DataSize bytes at DataOffset are read; the cast limits a component to
                // int.MaxValue bytes.
                var data = new BinaryReader(input).ReadBytes((int)entry.DataSize);
                // ToEntry hands back the PV2 entries read above, so the rebuild overwrites their
                // size, offset and CRC with the new layout.
                components.Add(new(ToEntry(entry), new MemoryStream(encrypted ? Decrypt(data) : data)));
                // Percent done: 4 entries report 25, 50, 75 and 100. With no entries the loop
                // never runs, so there is no division by zero.
                progress?.Report(components.Count * 100 / entries.Count);
            }

            // The original header is reused, NumberOfComponents included. The rebuild sets
            // Unencrypted and sets or clears Asymmetric by the certificate.
            CreateInstallComponents(output, components, GetStructBytes(header).ToList(), encryptContents: false, signingCertificate: signingCertificate);
        }

        /// <summary>
        /// A PV2 component passes through as the same object; any other kind is copied field by
        /// field, so the table has a single 64-byte format.
        /// </summary>
        static PV2InstallComponent ToEntry(IInstallComponent component) => component as PV2InstallComponent ?? new PV2InstallComponent
        {
            ComponentType = component.ComponentType,
            Version = component.Version,
            DataType = component.DataType,
            DataSize = component.DataSize,
            DataOffset = component.DataOffset,
            DataCrc = component.DataCrc
        };

        static byte[] Sign(byte[] data, X509Certificate2 certificate)
        {
            // Throws when the certificate has no RSA private key; the key is disposed after
            // signing.
            using var rsa = certificate.GetRSAPrivateKey() ?? throw new InvalidOperationException("The signing certificate has no RSA private key.");
            // PKCS#1 v1.5 over SHA-256. The signature is as long as the key's modulus, for example
            // 256 bytes for a 2048-bit key.
            return rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        static byte[] Encrypt(byte[] clear)
        {
            using var aes = Aes.Create();
            aes.Key = ContentKey;
            // Each component gets a new random IV, stored as the first 16 bytes of the output; CBC
            // uses the default PKCS7 padding.
            aes.GenerateIV();
            return aes.IV.Concat(aes.EncryptCbc(clear, aes.IV)).ToArray();
        }

        static byte[] Decrypt(byte[] data)
        {
            using var aes = Aes.Create();
            aes.Key = ContentKey;
            // The first 16 bytes are the IV that Encrypt put in front; the rest is ciphertext, and
            // its PKCS7 padding is removed.
            return aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16));
        }

        /// <summary>
        /// A bitwise form of the same reflected CRC-32 as the table-driven Framework.Crc32;
        /// "123456789" gives the standard check value 0xCBF43926.
        /// </summary>
        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in data)
            {
                // Each byte is folded into the low 8 bits, then shifted out one bit at a time,
                // applying the polynomial whenever the dropped bit is 1.
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
