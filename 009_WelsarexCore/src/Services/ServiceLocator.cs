using System;
using System.Collections.Generic;

namespace Welsarex.Core.Services
{
    /// <summary>
    /// Process-wide registry of platform services by the type they are asked for; a type not
    /// registered gives null (default).
    /// </summary>
    public static class ServiceLocator
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            lock (services) services[typeof(T)] = service;
        }

        public static T GetService<T>()
        {
            lock (services) return services.TryGetValue(typeof(T), out var service) ? (T)service : default(T);
        }
    }
}
