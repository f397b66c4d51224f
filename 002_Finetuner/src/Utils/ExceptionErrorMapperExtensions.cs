/*
 * Callback form of Map: it resolves title and subtitle and then hands both to the action.
 */
using System;

namespace Finetuner.Utils
{
  public static class ExceptionErrorMapperExtensions
  {
    public static void Map(this ExceptionErrorMapper exceptionMapper, Exception e, Action<string, string> action)
    {
      Argument.NotNull(nameof(exceptionMapper), exceptionMapper);
      Argument.NotNull(nameof(action), action);

      exceptionMapper.Map(e, out var title, out var subTitle);
      action(title, subTitle);
    }
  }
}
