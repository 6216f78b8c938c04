/*
 * Builds a two-component encrypted install package and repacks it to the clear format, signed with
 * a throwaway RSA certificate. The test then checks that the header, versions, CRCs and component
 * data carry over, and that the appended signature verifies over everything before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.NextGenPackage;

namespace IxtaTix.Core.Tests;

public class InstallPackageTests
{
    [Fact]
    public void EncryptedPackageRepacksToASignedClearPackage()
    {
        var header = new InstallPackage { TypeID = NextGenPackageUtility.BinaryIdentifierInstallPackage, PackageStructureVersion = 2, NumberOfComponents = 2 };
        byte[] os = { 1, 2, 3, 4, 5 }, config = { 9, 8, 7 };
        var components = new List<KeyValuePair<PV2InstallComponent, Stream>>
        {
            new(new PV2InstallComponent { ComponentType = ComponentType.OS, Version = "1.2.3" }, new MemoryStream(os)),
            new(new PV2InstallComponent { ComponentType = ComponentType.SystemConfiguration }, new MemoryStream(config)),
        };
        var encrypted = new MemoryStream();
        NextGenPackageUtility.CreateInstallComponents(encrypted, components, NextGenPackageUtility.GetStructBytes(header).ToList());

        using var rsa = RSA.Create(2048);
        // A validity window from one day before to one day after now keeps the self-signed
        // certificate current while the test runs.
        using var certificate = new CertificateRequest("CN=Package Test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        var clear = new MemoryStream();
        NextGenPackageUtility.RepackPV2ClearFormat(encrypted, clear, null, certificate);

        var (readHeader, entries) = NextGenPackageUtility.GetHeaderDataFromBytes(clear);
        Assert.Equal(NextGenPackageUtility.BinaryIdentifierInstallPackage, readHeader.TypeID);
        Assert.Equal(SecurityModes.Unencrypted | SecurityModes.Asymmetric, readHeader.SecurityMode);
        Assert.Equal("1.2.3", entries[0].Version);
        // The CRCs match between the two packages, component for component.
        Assert.Equal(NextGenPackageUtility.GetHeaderDataFromBytes(encrypted).Item2.Select(x => x.DataCrc), entries.Select(x => x.DataCrc));
        // DataOffset and DataSize locate the second component in the clear stream, which should
        // hold exactly the three config bytes.
        Assert.Equal(config, clear.ToArray().Skip((int)entries[1].DataOffset).Take((int)entries[1].DataSize));

        var signature = NextGenPackageUtility.GetPackageSignature(clear);
        // The signed span is the clear package without the signature and the four bytes after it.
        // Verifying needs the same SHA-256 and PKCS#1 settings as signing.
        var signed = clear.ToArray().Take((int)(clear.Length - 4 - signature.Length)).ToArray();
        Assert.True(rsa.VerifyData(signed, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        // The encrypted package carries no signature, so an empty array comes back.
        Assert.Empty(NextGenPackageUtility.GetPackageSignature(encrypted));
    }
}
