/*
 * Chooses whether the network runs as a Client (0) or as an AccessPoint (1).
 */
namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum NetworkSetupType
    {
        Client,
        AccessPoint,
    }
}
