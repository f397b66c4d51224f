using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Core
{
    /// <summary>
    /// A service that holds services. A lookup yields the held services in priority order
    /// (Priority1, then the rest, then Optional), each group in registration order, and last the
    /// container itself when its own type matches. Private services are held but never found. Dispose
    /// disposes every held service that is IDisposable and empties the container.
    /// </summary>
    public class ServiceContainer<T> : Service, IDisposable where T : IService
    {
        private class Entry
        {
            public T Service;
            public ServiceAccess Access;
        }

        private readonly List<Entry> entries = new List<Entry>();

        private static int Rank(ServiceAccess access) =>
            access == ServiceAccess.Priority1 ? 0 : access == ServiceAccess.Optional ? 2 : 1;

        public void Add(T service, ServiceAccess access = ServiceAccess.Public)
        {
            if (service == null) throw new ArgumentNullException(nameof(service));
            lock (entries)
            {
                var index = entries.FindLastIndex(e => Rank(e.Access) <= Rank(access)) + 1;
                entries.Insert(index, new Entry { Service = service, Access = access });
            }
        }

        public bool Remove(T service)
        {
            lock (entries)
            {
                return entries.RemoveAll(e => ReferenceEquals(e.Service, service)) > 0;
            }
        }

        /// <summary>The held services that lookups can find, in lookup order.</summary>
        protected IEnumerable<T> Items => Snapshot().Where(e => e.Access != ServiceAccess.Private).Select(e => e.Service);

        private Entry[] Snapshot()
        {
            lock (entries)
            {
                return entries.ToArray();
            }
        }

        public override bool ImplementsService(string serviceName)
        {
            return FindServices(serviceName).Cast<object>().Any();
        }

        public override IEnumerable FindServices(string serviceName)
        {
            var found = new List<object>();
            foreach (var e in Snapshot())
            {
                if (e.Access == ServiceAccess.Private) continue;
                if (e.Access == ServiceAccess.InterfaceList)
                {
                    if (IsOfService(e.Service.GetType(), serviceName)) found.Add(e.Service);
                }
                else
                {
                    found.AddRange(e.Service.FindServices(serviceName).Cast<object>());
                }
            }
            if (IsOfService(GetType(), serviceName)) found.Add(this);
            return found;
        }

        public void Dispose()
        {
            foreach (var e in Snapshot())
            {
                if (!ReferenceEquals(e.Service, this)) (e.Service as IDisposable)?.Dispose();
            }
            lock (entries)
            {
                entries.Clear();
            }
        }
    }
}
