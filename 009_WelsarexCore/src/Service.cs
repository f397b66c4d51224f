using System;
using System.Collections;
using System.Linq;
using System.Runtime.Serialization;

namespace Welsarex.Core
{
    /// <summary>
    /// Base class of services: a service answers for the names (full type names) of its own type,
    /// its base classes and its interfaces, and finds itself.
    /// </summary>
    [DataContract]
    public abstract class Service : IService
    {
        public virtual bool ImplementsService(string serviceName)
        {
            return IsOfService(GetType(), serviceName);
        }

        public virtual IEnumerable FindServices(string serviceName)
        {
            return ImplementsService(serviceName) ? new object[] { this } : new object[0];
        }

        internal static bool IsOfService(Type type, string serviceName)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.FullName == serviceName) return true;
            }
            return type.GetInterfaces().Any(i => i.FullName == serviceName);
        }
    }
}
