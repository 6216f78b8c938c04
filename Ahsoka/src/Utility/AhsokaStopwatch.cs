/*
 * Logs nested timing scopes: each instance starts its own watch when constructed and logs start
 * and finish lines, indented by nesting depth and stamped with milliseconds since the class was
 * first used. The static currentDepth is shared by every instance, raised by the constructor and
 * lowered by StopTiming, so scopes must end in reverse order of creation for the indents to line
 * up.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Ahsoka.ServiceFramework;

namespace Ahsoka.Utility;

/// <summary>
/// Used to test various sections of Code. You can change MaxDepth in the debugger if you want to turn off lower level items
/// </summary>
public class AhsokaStopwatch : IDisposable
{
  public static int MaxDepth { get; set; } = int.MaxValue;
  private static readonly Stopwatch startTime;
  readonly bool isEnabled = true;

  readonly Stopwatch watch = new();
  readonly string watchName = string.Empty;
  readonly int myDepth; 

  private static int currentDepth = 0;

  static AhsokaStopwatch()
  {
    startTime = new Stopwatch();
    startTime.Start();
  }

  public AhsokaStopwatch([CallerMemberName] string watchName = "")
  {
    this.watchName = watchName;
    watch.Start();
    myDepth = currentDepth = currentDepth + 1;
    // Scopes deeper than MaxDepth still time and count depth but log nothing; with MaxDepth 1 a
    // nested scope is silent.
    isEnabled = myDepth <= MaxDepth;

    if (isEnabled)
    {
      AhsokaLogging.LogStopwatchMessage($"{"".PadLeft(myDepth * 3)} {watchName} Started at {startTime.ElapsedMilliseconds}ms");
    }
  }

  public void Dispose()
  {
    if (watch.IsRunning)
    {
      StopTiming("");
    }
  }

  public void ResetTiming(string description)
  {
    
    watch.Stop();

    if (isEnabled)
    {
      AhsokaLogging.LogStopwatchMessage($"{"".PadLeft(myDepth * 3)} {watchName}:{description} Finished In: {watch.ElapsedMilliseconds}ms @ {startTime.ElapsedMilliseconds}ms");
    }
    
    watch.Reset();
    watch.Start();
  }

  public void StopTiming(string description)
  {
    currentDepth--;
    watch.Stop();
    if (isEnabled)
    {
      AhsokaLogging.LogStopwatchMessage($"{"".PadLeft(myDepth * 3)} {watchName}:{description} Finished In: {watch.ElapsedMilliseconds}ms @ {startTime.ElapsedMilliseconds}ms");
    }
  }
}
