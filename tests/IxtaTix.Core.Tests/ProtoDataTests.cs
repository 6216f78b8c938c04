/*
 * Round-trips hardware definition, trail map and startup logo messages through protobuf-net. It
 * checks that enums, nested messages, repeated fields, floats and unsigned sizes come back
 * unchanged.
 */
using System.IO;
using System.Linq;
using IxtaTix.Core.HardwareDefinitionProto;
using IxtaTix.Core.MapsProto;
using IxtaTix.Core.StartupProto;
using ProtoBuf;

namespace IxtaTix.Core.Tests;

public class ProtoDataTests
{
    static T RoundTrip<T>(T value)
    {
        var stream = new MemoryStream();
        Serializer.Serialize(stream, value);
        // Serialize leaves the position at the end, so without the rewind Deserialize would read
        // nothing and return an empty message.
        stream.Position = 0;
        return Serializer.Deserialize<T>(stream);
    }

    [Fact]
    public void HardwareDefinitionMapsAndStartupDataSurviveARoundTrip()
    {
        var definition = new HardwareDefinition { DefinitionName = "Stand-in 7", HardwareTemplate = HardwareTemplateType.eTemplateCaribou, OTP = new OtpSettings { OtpBluetooth = BluetoothType.IpadFull }, ScreenCapabilities = new ScreenCapabilities { Bezel = BezelType.Cm27901 } };
        definition.ResourceLocations.Add(new InstallComponentReferences { ComponentType = ComponentType.OpenPVPackage, ResourceLocation = "package.opv" });
        var readDefinition = RoundTrip(definition);
        Assert.Equal("Stand-in 7", readDefinition.DefinitionName);
        Assert.Equal(HardwareTemplateType.eTemplateCaribou, readDefinition.HardwareTemplate);
        Assert.Equal(BluetoothType.IpadFull, readDefinition.OTP.OtpBluetooth);
        Assert.Equal(BezelType.Cm27901, readDefinition.ScreenCapabilities.Bezel);
        Assert.Equal(ComponentType.OpenPVPackage, readDefinition.ResourceLocations.Single().ComponentType);
        // An empty ScreenCapabilities comes back with Bezel eUnknownBezel, the value an unset
        // field reads as.
        Assert.Equal(BezelType.eUnknownBezel, RoundTrip(new ScreenCapabilities()).Bezel);

        var trail = new Trail { Distance = 1.5f };
        trail.Points.Add(new TrackPoint { Latitude = 45.25f, Longitude = -122.5f, Altitude = 30 });
        var collection = new TrailCollection { NorthernBound = 46f };
        collection.Trails.Add(trail);
        var readCollection = RoundTrip(collection);
        Assert.Equal(46f, readCollection.NorthernBound);
        // -122.5 and 45.25 are exact in float, so the comparison needs no tolerance, and the
        // negative value comes back unchanged.
        Assert.Equal(-122.5f, readCollection.Trails.Single().Points.Single().Longitude);

        var logo = new LogoConfiguration.Logo { Index = 2, ImageType = LogoConfiguration.Logo.ImageTypeEnum.Png, Repeated = true };
        logo.Images.Add(new LogoConfiguration.Logo.LogoImage { ImageDataOffset = 64, ImageDataSize = 128 });
        var startup = new LogoConfiguration();
        startup.Logos.Add(logo);
        // Logo and LogoImage are nested in LogoConfiguration, and the Logos and Images lists each
        // carry one entry through the trip.
        var readLogo = RoundTrip(startup).Logos.Single();
        Assert.Equal(LogoConfiguration.Logo.ImageTypeEnum.Png, readLogo.ImageType);
        Assert.Equal(128u, readLogo.Images.Single().ImageDataSize);
    }
}
