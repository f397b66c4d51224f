namespace Welsarex.Core
{
    /// <summary>
    /// Enum to indicate a shallow or deep clone.
    /// </summary>
    public enum CloneType
    {
        /// <summary>Shallow clone</summary>
        Shallow,

        /// <summary>Deep clone</summary>
        Deep
    }

    /// <summary>
    /// An interface that defines cloneable functionality.
    /// </summary>
    /// <typeparam name="T">A class that implements the ICloneable.</typeparam>
    public interface ICloneable<T>
    {
        /// <summary>Clones the specified type of clone to produce.</summary>
        /// <param name="cloneType">Indicates whether the cloning should be 
        /// done shallowly or deeply.</param>
        /// <returns>A new object that is a clone of the target instance.</returns>
        T Clone(CloneType cloneType);
    }
}
