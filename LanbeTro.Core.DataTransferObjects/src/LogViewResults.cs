/*
 * Enumerates log view outcomes: Successful is 0, Failed 1, CouldNotFindConfigurationTitle 2.
 */
namespace LanbeTro.Core.DataTransferObjects
{
    public enum LogViewResults
    {
        Successful,
        Failed,
        CouldNotFindConfigurationTitle
    }
}
