/*
 * Rate limiter. With a 1 s span, calls at 0.5 s return true and at 1.2 s return false, which
 * restarts the clock, so a call at 1.5 s returns true again.
 */
using System;
using System.Diagnostics;

namespace Finetuner.Utils
{
  public class Throttle
  {
    readonly TimeSpan throttleTimeSpan;
    readonly Stopwatch stopwatch = new Stopwatch();

    public Throttle(TimeSpan throttleTimeSpan)
    {
      this.throttleTimeSpan = throttleTimeSpan;
      stopwatch.Start();
    }

    public bool IsThrottling()
    {
      if (stopwatch.Elapsed < throttleTimeSpan)
        return true;
      stopwatch.Restart();
      return false;
    }
  }
}
