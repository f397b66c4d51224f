using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Core
{
    /// <summary>
    /// Typed lookups on <see cref="IService"/>: the service name of a type is its full name.
    /// A service not found gives null (default).
    /// </summary>
    public static class ServiceExtensions
    {
        public static bool ImplementsService<T>(this IService service) => service.ImplementsService(typeof(T));

        public static bool ImplementsService(this IService service, Type type) => service.ImplementsService(type.FullName);

        public static T FindService<T>(this IService service) => service.FindServices<T>().FirstOrDefault();

        public static object FindService(this IService service, Type type) => service.FindServices(type.FullName).Cast<object>().FirstOrDefault();

        public static IEnumerable<T> FindServices<T>(this IService service) => service.FindServices(typeof(T).FullName).OfType<T>();
    }
}
