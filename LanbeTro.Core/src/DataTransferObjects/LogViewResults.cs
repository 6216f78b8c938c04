/*
 * Outcome codes of a log view operation, including a missing configuration title.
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
