/*
 * Guard that throws ArgumentNullException carrying the argument's name when a required argument is
 * null.
 */
using System;

namespace Finetuner.Utils
{
  public static class Argument
  {
    public static void NotNull(string argumentName, object argument)
    {
      if (argument == null)
        throw new ArgumentNullException(argumentName, $"Argument '{argumentName}' can't be null.");
    }
  }
}
