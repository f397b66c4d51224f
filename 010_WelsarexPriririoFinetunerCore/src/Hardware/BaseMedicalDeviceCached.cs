/*
 * Keeps device data in memory rather than exchanging it with hardware. WriteData stores a clone of
 * each IData that the model yields from FindServices, keyed by its runtime type. ReadData copies
 * stored values back into the model and its services by reflection over their writable properties.
 * The dictionary is the only state the two share, and only WriteData adds to it, so a ReadData
 * before any write copies nothing and returns false. Both calls complete synchronously.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welsarex.Core;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public abstract class BaseMedicalDeviceCached : BaseHardware, IMedicalDevice
    {
        /// <summary>
        /// Holds at most one clone per exact runtime type; a later write of the same type replaces
        /// the earlier one.
        /// </summary>
        private readonly Dictionary<Type, IData> _data = new Dictionary<Type, IData>();
        private ConnectionState _connectionState;

        protected BaseMedicalDeviceCached(string name, string id = "") : base(name, id)
        {
        }

        public ConnectionState ConnectionState
        {
            get => _connectionState;
            protected set
            {
                if (_connectionState == value)
                {
                    return;
                }

                _connectionState = value;
                OnPropertyChanged(nameof(ConnectionState));
            }
        }

        /// <summary>
        /// Exposes the cache keys, so it lists only the types written so far.
        /// </summary>
        public IEnumerable<Type> SupportedTypes => _data.Keys;

        public event EventHandler<DataChangedEventArgs> DataChanged;

        public Task<bool> ReadData(IData model, CancellationToken cancellationToken = default(CancellationToken))
        {
            var copied = false;
            // The lookup uses the exact runtime type, so data stored under a base type does not
            // match a derived model.
            if (_data.TryGetValue(model.GetType(), out var data))
            {
                Assign(data, model);
                copied = true;
            }

            foreach (var service in model.FindServices<IData>())
            {
                if (_data.TryGetValue(service.GetType(), out data))
                {
                    Assign(data, service);
                    copied = true;
                }
            }

            // The result reports whether any value was copied at all.
            if (copied)
            {
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }

        public Task<bool> WriteData(IData model, CancellationToken cancellationToken = default(CancellationToken))
        {
            foreach (var service in model.FindServices<IData>())
            {
                // Cloning detaches the cache from the caller's object, so later edits to that
                // object do not alter stored data. The service must implement ICloneable<IData>,
                // or the cast throws InvalidCastException.
                _data[service.GetType()] = ((ICloneable<IData>)service).Clone(default(CloneType));
                // The event carries the model's type, not the service's, and fires once for each
                // stored service.
                DataChanged?.Invoke(this, new DataChangedEventArgs(model.GetType()));
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Copies each writable property of the target's runtime type, reading it from the source.
        /// Read-only properties keep the target's own value.
        /// </summary>
        private static void Assign(IData source, IData target)
        {
            foreach (var property in target.GetType().GetRuntimeProperties())
            {
                if (property.CanWrite)
                {
                    property.SetValue(target, property.GetValue(source, null), null);
                }
            }
        }

        protected virtual void OnDataChanged(Type type)
        {
            DataChanged?.Invoke(this, new DataChangedEventArgs(type));
        }
    }
}
