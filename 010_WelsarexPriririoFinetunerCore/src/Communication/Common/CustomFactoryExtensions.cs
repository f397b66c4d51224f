/*
 * Adds generic shortcuts that pass typeof(T) as the factory parameter, with Create casting the
 * result to T.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    using Welsarex.Core;

    public static class CustomFactoryExtensions
    {
        public static T Create<T>(this IFactory factory)
        {
            return (T)factory.Create(typeof(T));
        }

        public static bool IsSupported<T>(this IFactory factory)
        {
            return factory.IsSupported(typeof(T));
        }
    }
}
