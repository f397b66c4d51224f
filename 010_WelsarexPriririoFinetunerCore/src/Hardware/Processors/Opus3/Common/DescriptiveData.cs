/*
 * Holds one node of a deserialized descriptive data tree: the numeric type code read from the
 * stream, the class it resolves to (null when unknown), a list of id/value pairs and child nodes.
 * The serializer fills Values and Items through the read-only list properties, and the extension
 * methods and configuration classes query them afterwards.
 */
using Welsarex.Priririo.Finetuner.Core.Common;
using System;
using System.Collections.Generic;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common
{
    /// <summary>
    /// A class for containing CI configuration data.
    /// </summary>
    public class DescriptiveData
    {
        #region Ctor
        public DescriptiveData(int typeId)
        {
            _describedTypeId = typeId;

            // The type is resolved only once, here. DescribedType stays null for codes unknown to
            // DescribedTypeUtility, and TypeName then returns an empty string.
            _describedType = DescribedTypeUtility.GetType(typeId);
        }
        #endregion


        public int DescribedTypeId
        {
            get
            {
                return _describedTypeId;
            }
        }

        private readonly int _describedTypeId;

        public Type DescribedType
        {
            get
            {
                return _describedType;
            }
        }

        private readonly Type _describedType;
        

        public string TypeName
        {
            get
            {
                return DescribedType != null ? DescribedType.Name : string.Empty;
            }
        }


        public IList<IdValue> Values
        {
            get
            {
                return _descriptiveData;
            }
        }

        private readonly IList<IdValue> _descriptiveData = new List<IdValue>();

        public IList<DescriptiveData> Items
        {
            get { return _items; }
        }


        private readonly IList<DescriptiveData> _items = new List<DescriptiveData>();

        public override string ToString()
        {
            // Child nodes are rendered recursively through their own ToString, separated by a
            // blank line.
            string result = string.Empty +
            $"DescribedTypeId: { DescribedTypeId }{Environment.NewLine}" +
            $"Values: {string.Join(Environment.NewLine, Values)}{Environment.NewLine}" +
            $"Items: {string.Join(Environment.NewLine + Environment.NewLine, Items)}{Environment.NewLine}";

            return result;
        }
    }
}
