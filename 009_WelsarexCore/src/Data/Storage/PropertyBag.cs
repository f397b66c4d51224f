/*
 * String-keyed string dictionary whose GetValue returns null for an absent name instead of
 * throwing, as the indexer would.
 */
using System.Collections.Generic;

namespace Welsarex.Core.Data.Storage
{
    public class PropertyBag : Dictionary<string, string>
    {
        public string GetValue(string name)
        {
            string value;
            if (TryGetValue(name, out value))
                return value;
            return null;
        }

        /// <summary>
        /// A name already present takes the added value.
        /// </summary>
        public void AddRange(IEnumerable<KeyValuePair<string, string>> values)
        {
            // Assigning through the indexer, unlike Add, does not throw on a duplicate key.
            foreach (var value in values)
                this[value.Key] = value.Value;
        }
    }
}
