using System;

namespace Dradedor.Legacy.Core.Utility.Common
{
    /// <summary>
    /// A value that may be absent. default and a null value are both the empty optional.
    /// </summary>
    public struct Optional<T>
    {
        private readonly T value;

        public Optional(T value)
        {
            this.value = value;
            HasValue = value != null;
        }

        public static Optional<T> Empty => default;

        public bool HasValue { get; }

        public T Value => HasValue ? value : throw new InvalidOperationException("Optional has no value.");

        public T GetValueOrDefault(T defaultValue = default) => HasValue ? value : defaultValue;

        public static implicit operator Optional<T>(T value) => new Optional<T>(value);

        public override string ToString() => HasValue ? value.ToString() : string.Empty;
    }
}
