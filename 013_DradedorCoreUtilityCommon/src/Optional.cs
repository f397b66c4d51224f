using System;

namespace Dradedor.Core.Utility.Common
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

        /// <summary>
        /// Two optionals are equal when both are empty or both hold equal values.
        /// </summary>
        public static bool operator ==(Optional<T> a, Optional<T> b) =>
            a.HasValue == b.HasValue && (!a.HasValue || Equals(a.value, b.value));

        public static bool operator !=(Optional<T> a, Optional<T> b) => !(a == b);

        public override bool Equals(object obj) => obj is Optional<T> other && this == other;

        public override int GetHashCode() => HasValue ? value.GetHashCode() : 0;

        public override string ToString() => HasValue ? value.ToString() : string.Empty;
    }
}
