/*
 * Base for descriptive data groups that carry a group type and an internal id, built either
 * directly or from a parsed DataBag. Its CreateDataBag starts a bag stamped with the type, the id
 * and the subclass's version.
 */
using System;

using Dradedor.Core.Hardware.Processors;
using Dradedor.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal abstract class NodeDataGroup
    {
        public readonly DataGroupType Type;
        protected readonly short InternalId;

        protected abstract DescriptiveDataVersion Version { get; }

        protected NodeDataGroup(DataGroupType type, short internalId)
        {
            Type = type;
            InternalId = internalId;
        }

        protected NodeDataGroup(DataBag source, DataGroupType type)
        {
            // A bag whose stored type id differs from the expected group type is rejected here.
            if (source.TypeId != (short)type)
            {
                throw new ArgumentException(string.Format("Unexpected type for descriptive data group. Expected:{0} Actual:{1}",
                                                          (short)type,
                                                          source.TypeId));
            }

            Type = type;
            InternalId = source.InternalId;
        }

        public virtual DataBag CreateDataBag()
        {
            // The version comes from the subclass override, so each group type decides its own
            // serialized version.
            return new DataBag((short)Type, this.InternalId, (byte)this.Version);
        }
    }
}
