/*
 * Lets code report progress as a percent with a status message.
 */
namespace IxtaTix.Core.ProtoConduit;

public interface IProvideDisplayStatus
{
  void DisplayStatus(int percent, string message);
}
