/*
 * Maps an exception to a title and subtitle pair. ExceptionErrorMapperBuilder collects handlers
 * and either a default pair or a parent mapper, and Build passes them to the matching constructor.
 * The mapper indexes its handlers by exact exception type. Map tries that type's handlers in order
 * and takes the first whose predicate is absent or returns true. If none matches, it uses the
 * default pair, or otherwise delegates the whole lookup to the parent, so chained mappers fall
 * back level by level until one with a default answers.
 */
using System;
using System.Collections.Generic;

namespace Finetuner.Utils
{
  public class ExceptionErrorMapper
  {
    /// <summary>
    /// Set only by the default-pair constructor. When it is null, Map falls back to parentMapper.
    /// </summary>
    readonly Tuple<string, string> defaultError;
    readonly ExceptionErrorMapper parentMapper;

    /// <summary>
    /// Keyed by exact exception type. Each list is ordered newest handler first.
    /// </summary>
    readonly IDictionary<Type, IList<ExceptionHandler>> typeToHandlersMap = new Dictionary<Type, IList<ExceptionHandler>>();

    public ExceptionErrorMapper(IEnumerable<ExceptionHandler> handlers)
    {
      SetupHandlers(handlers);
    }

    public ExceptionErrorMapper(
      Tuple<string, string> defaultError,
      IEnumerable<ExceptionHandler> handlers = null)
    {
      Argument.NotNull(nameof(defaultError), defaultError);
      this.defaultError = defaultError;
      SetupHandlers(handlers);
    }

    public ExceptionErrorMapper(ExceptionErrorMapper parentMapper, IEnumerable<ExceptionHandler> handlers)
    {
      Argument.NotNull(nameof(parentMapper), parentMapper);
      Argument.NotNull(nameof(handlers), handlers);

      this.parentMapper = parentMapper;
      SetupHandlers(handlers);
    }

    void SetupHandlers(IEnumerable<ExceptionHandler> handlers)
    {
      if (handlers == null)
        return;

      foreach (var handler in handlers)
      {
        if (typeToHandlersMap.ContainsKey(handler.ExceptionType))
        {
          // A later handler for the same type goes to the front. Adding A and then B for one type
          // gives [B, A], so B is tried first and A catches whatever B's predicate rejects.
          typeToHandlersMap[handler.ExceptionType].Insert(0, handler);
        }
        else
        {
          typeToHandlersMap.Add(handler.ExceptionType, new List<ExceptionHandler> { handler });
        }
      }
    }

    public void Map(Exception exception, out string title, out string subtitle)
    {
      Argument.NotNull(nameof(exception), exception);

      // Uses GetType(), not assignability, so a handler registered for a base type never sees
      // derived exceptions.
      if (typeToHandlersMap.TryGetValue(exception.GetType(), out var handlers))
      {
        foreach (var handler in handlers)
        {
          // A handler without a predicate accepts every exception of its type and ends the search.
          if (handler.ShouldHandleException == null || handler.ShouldHandleException(exception))
          {
            title = handler.ErrorTitle;
            subtitle = handler.ErrorSubtitle;
            return;
          }
        }
      }

      // A default pair takes priority over any parent. Only mappers built without a default
      // delegate upward.
      if (defaultError != null)
      {
        title = defaultError.Item1;
        subtitle = defaultError.Item2;
      }
      else
        parentMapper.Map(exception, out title, out subtitle);
    }
  }

  public class ExceptionHandler
  {
    public Type ExceptionType { get; }
    public Func<Exception, bool> ShouldHandleException { get; }
    public string ErrorTitle { get; }
    public string ErrorSubtitle { get; }

    /// <summary>
    /// Title and subtitle must be non-null. The predicate is optional, and leaving it null means an
    /// unconditional match.
    /// </summary>
    public ExceptionHandler(Type exceptionType, string errorTitle, string errorSubtitle, Func<Exception, bool> shouldHandleException = null)
    {
      Argument.NotNull(nameof(exceptionType), exceptionType);
      Argument.NotNull(nameof(errorTitle), errorTitle);
      Argument.NotNull(nameof(errorSubtitle), errorSubtitle);

      ExceptionType = exceptionType;
      ErrorTitle = errorTitle;
      ErrorSubtitle = errorSubtitle;
      ShouldHandleException = shouldHandleException;
    }
  }

  public class ExceptionErrorMapperBuilder
  {
    ExceptionErrorMapper parentMapper;
    Tuple<string, string> defaultError;
    readonly IList<ExceptionHandler> handlers = new List<ExceptionHandler>();

    public ExceptionErrorMapperBuilder(string title, string subtitle)
    {
      Argument.NotNull(nameof(title), title);
      Argument.NotNull(nameof(subtitle), subtitle);

      defaultError = new Tuple<string, string>(title, subtitle);
    }

    public ExceptionErrorMapperBuilder(ExceptionErrorMapper parentMapper)
    {
      Argument.NotNull(nameof(parentMapper), parentMapper);
      this.parentMapper = parentMapper;
    }

    public static ExceptionErrorMapperBuilder New(string title, string subtitle)
    {
      return new ExceptionErrorMapperBuilder(title, subtitle);
    }

    public static ExceptionErrorMapperBuilder New(ExceptionErrorMapper parentMapper)
    {
      return new ExceptionErrorMapperBuilder(parentMapper);
    }

    public ExceptionErrorMapperBuilder AddExceptionHandler(Type exceptionType, string title, string subtitle, Func<Exception, bool> shouldHandleException = null)
    {
      handlers.Add(new ExceptionHandler(exceptionType, title, subtitle, shouldHandleException));
      return this;
    }

    /// <summary>
    /// Wraps the typed predicate so it fits Func&lt;Exception, bool&gt;. The cast to T holds
    /// because Map only runs handlers whose exact type is T.
    /// </summary>
    public ExceptionErrorMapperBuilder AddExceptionHandler<T>(string title, string subtitle, Func<T, bool> shouldHandleException = null) where T : Exception
    {
      handlers.Add(
        new ExceptionHandler(
          typeof(T),
          title, subtitle,
          shouldHandleException == null
            ? (Func<Exception, bool>)null
            : ex => shouldHandleException((T)ex)));
      return this;
    }

    public ExceptionErrorMapper Build()
    {
      // A builder made from a title and subtitle always builds with that default. One made from a
      // parent mapper builds as a child that delegates to it.
      return defaultError != null ? new ExceptionErrorMapper(defaultError, handlers) : new ExceptionErrorMapper(parentMapper, handlers);
    }
  }
}
