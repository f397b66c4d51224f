using System;
using System.Reflection;
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    /// <summary>
    /// Id paired with an arbitrary value; the type checks decide whether the value can be
    /// serialized.
    /// </summary>
    [PublicAPI]
    public class IdValue
    {
        public IdValue()
        {
        }

        public IdValue(int id, object value)
        {
            Id = id;
            Value = value;
        }

        /// <summary>
        /// Id value that can be associated with the supplied value. To be used as a ParameterId, and set dynamically at runtime. Use in other types of applications, like 
        /// output references as well.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Value of the IdValue
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Text representation of Value
        /// </summary>
        public string ValueText => Value == null ? string.Empty : Value.ToString();

        /// <summary>
        /// True if Value is of a primitive type or a string.
        /// </summary>
        public bool IsPrimitiveOrString => Value != null && (Value.GetType().GetTypeInfo().IsPrimitive || Value is string);

        /// <summary>
        /// True if the Value is an array with exactly 1 dimension and the elements of the array are primitives or strings.
        /// </summary>
        public bool IsArrayOfPrimitiveOrString => Value != null && Value.GetType().IsArray && Value.GetType().GetArrayRank() < 2 && (Value.GetType().GetElementType().GetTypeInfo().IsPrimitive || Value.GetType().GetElementType() == typeof(string));

        /// <summary>
        /// True if the Value is valid for serialization, e.g. if the Value is either a primitive, a string or an array of either of the previous.
        /// </summary>
        public bool IsValidType => IsPrimitiveOrString || IsArrayOfPrimitiveOrString;

        /// <summary>
        /// Formats as "Id:[value]", or "Id:[a:b:c]" for arrays. Example: 7 with {1,2} gives
        /// "7:[1:2]".
        /// </summary>
        public override string ToString()
        {
            var str = string.Empty;

            str += Id.ToString() + ":";
            str += "[";

            if (IsArrayOfPrimitiveOrString)
            {
                Array valueAsArray = (Array)Value;
                for (int i = 0; i < valueAsArray.Length; ++i)
                {
                    object valueObject = valueAsArray.GetValue(i);
                    // Null elements are skipped, but the separator check uses the array length, so
                    // {1,null} gives "1:" and {null,1} gives "1".
                    if (valueObject != null)
                    {
                        str += valueObject.ToString();
                        if (i < valueAsArray.Length - 1)
                        {
                            str += ":";
                        }
                    }
                }
            }
            else
            {
                // A null Value produces "Id:[]".
                str += Value?.ToString();
            }

            str += "]";

            return str;
        }
    }
}
