/*
 * Wraps a set of IData items and presents them as one IData. Adding, removing, enumerating,
 * printing and service lookups are all passed to a single private ServiceContainer, so callers can
 * query the items together.
 */
namespace Welsarex.Priririo.Finetuner.Core.Common
{
    using System.Collections;
    using System.Text;
    using Welsarex.Core;
    using Welsarex.Core.Data;
    using Welsarex.Priririo.Finetuner.Core.Hardware;

    public class DataContainer : BaseModel, IData, IEnumerable
    {
        /// <summary>
        /// The only store for the items; no member of this class keeps a separate copy of them.
        /// </summary>
        private readonly ServiceContainer<IData> container = new ServiceContainer<IData>();

        public void Add(IData data)
        {
            this.container.Add(data, ServiceAccess.InterfaceList);
        }

        public void Remove(IData data)
        {
            this.container.Remove(data);
        }

        /// <summary>Lists the items, so a container can be filled with a collection initializer.</summary>
        public IEnumerator GetEnumerator() => this.container.FindServices<IData>().GetEnumerator();

        public IData Clone(CloneType cloneType)
        {
            throw new System.NotImplementedException();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // Items are appended with no separator, so two items printing as A and B give
            // "DataContainer: AB".
            foreach (var data in this.container.FindServices<IData>())
            {
                sb.Append(data);
            }

            return $"{nameof(DataContainer)}: {sb}";
        }

        public override bool ImplementsService(string serviceName)
        {
            return this.container.ImplementsService(serviceName);
        }

        public override IEnumerable FindServices(string serviceName)
        {
            return this.container.FindServices(serviceName);
        }
    }
}
