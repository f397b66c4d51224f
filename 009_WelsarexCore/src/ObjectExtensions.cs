using System;

namespace Welsarex.Core
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Reference types only; name becomes the parameter name in the exception.
        /// </summary>
        public static void ThrowIfNull<T>(this T value, string name) where T : class
        {
            if (value == null) throw new ArgumentNullException(name);
        }
    }
}
