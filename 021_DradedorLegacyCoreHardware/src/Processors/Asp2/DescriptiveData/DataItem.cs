namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// Pairs a value with the descriptive-data version that introduced it. Instances are made with
    /// the constructor or through the tuple conversion, as in (value, DescriptiveDataVersion.V1).
    /// </summary>
    public class DataItem<T>
    {
        public DataItem(T value, DescriptiveDataVersion version)
        {
            this.Value = value;
            this.Version = version;
        }

        public T Value { get; }

        public DescriptiveDataVersion Version { get; }

        public static implicit operator DataItem<T>((T, DescriptiveDataVersion) primitive)
        {
            return new DataItem<T>(primitive.Item1, primitive.Item2);
        }
    }
}
