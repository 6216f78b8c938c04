/*
 * Carries one progress message and its completion percentage for transfer reports.
 */
namespace Ahsoka.Utility;

public class FileTransmitProgressInfo
{
  public string Message { get; set; }

  public int PercentComplete { get; set; }
}
