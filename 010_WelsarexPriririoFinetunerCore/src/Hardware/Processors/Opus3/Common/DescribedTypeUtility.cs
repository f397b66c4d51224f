/*
 * Resolves a serialized type code back to one of two known descriptive data classes, keyed by each
 * class's Type hash code.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.DescriptiveData;
using System;
using System.Collections.Generic;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common
{
    public class DescribedTypeUtility
    {
        public static Type GetType(int typeHashCode)
        {
            Type type;

            // On a miss TryGetValue sets type to null, so unknown codes yield null instead of
            // throwing.
            _typeDictionary.TryGetValue(typeHashCode, out type);

            return type;
        }

        static readonly Dictionary<int, Type> _typeDictionary = new Dictionary<int, Type>()
        {
           { typeof(ConfigurationData).GetHashCode(), typeof(ConfigurationData) },
           { typeof(ConfigurationSubData).GetHashCode(), typeof(ConfigurationSubData) }
        };

        
    }
}
