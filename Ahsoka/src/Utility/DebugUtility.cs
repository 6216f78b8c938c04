/*
 * Blocks the calling thread, polling every 100 ms, until a debugger attaches; there is no timeout.
 */
using System.Diagnostics;

namespace Ahsoka.Utility;

public class DebugUtility
{
  public static void WaitForDebugger()
  {
    Console.WriteLine("Waiting for Debugger to Attach");
    while (!Debugger.IsAttached)
    {
      Thread.Sleep(100);
    }

    Console.WriteLine("Debugger Attached");
  }
}
