/*
 * Maps a coil type plus the socket it talks through to a coil device object, which is built
 * directly on the socket passed in.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Coils.DCoilT;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Coils
{
    internal class ProcessorCoilFactory : IProcessorCoilFactory
    {
        public IProcessorCoil Create(CoilType coilType, ICoilSocket socket)
        {
            switch (coilType)
            {
                case CoilType.DcoilT:
                    return new DCoilTDevice(socket);
                default:
                    // Any type other than DcoilT ends here with NotSupportedException, so
                    // supporting another coil type needs a new case above.
                    throw new NotSupportedException($"Coil type {coilType} not supported!");
            }
        }
    }
}
