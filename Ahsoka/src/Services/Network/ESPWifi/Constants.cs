/*
 * Named length limits for the SSID, password, BSSID, MAC and status text of the ESP Wi-Fi code.
 */
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network.ESPWifi;

[ExcludeFromCodeCoverage]
class Constants
{
    public const int SSID_LENGTH = 32;
    public const int PASSWORD_LENGTH = 64;
    public const int BSSID_LENGTH = 17;
    public const int MAC_LENGTH = 17;
    public const int STATUS_LENGTH = 14;
}
