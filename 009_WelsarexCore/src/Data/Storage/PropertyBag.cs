using System.Collections.Generic;

namespace Welsarex.Core.Data.Storage
{
    public class PropertyBag : Dictionary<string, string>
    {
        /// <summary>
        /// Returns null for a missing name instead of throwing like the indexer.
        /// </summary>
        public string GetValue(string name)
        {
            string value;
            if (TryGetValue(name, out value))
                return value;
            return null;
        }
    }
}
