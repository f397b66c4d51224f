/*
 * Filters IService sequences by whether each service reports through ImplementsService that it
 * implements T. GetServicesThatSupport yields the matching services, and FindServices yields what
 * each service's FindService returns for T, cast to T. Both are lazy iterators, so no check runs
 * until the result is enumerated.
 */
using System.Collections.Generic;
using Welsarex.Core;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public static class ServiceCollectionExtensions
    {
        public static IEnumerable<IService> GetServicesThatSupport<T>(this IEnumerable<IService> services)
        {
            foreach (var service in services)
            {
                if (service.ImplementsService(typeof(T)))
                {
                    yield return service;
                }
            }
        }

        public static IEnumerable<T> FindServices<T>(this IEnumerable<IService> services)
        {
            foreach (var service in services)
            {
                if (service.ImplementsService(typeof(T)))
                {
                    yield return (T)service.FindService(typeof(T));
                }
            }
        }
    }
}
