using System;
using Dradedor.Core.Hardware.Coils.DCoilT;
using Dradedor.Core.Hardware.Contracts.Connectivity;
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Hardware.Coils
{
	/// <summary>
	///		This class is used internally to produce <see cref="IProcessorCoil"/> instances.  
	/// </summary>
	internal class ProcessorCoilFactory : IProcessorCoilFactory
	{
		/// <summary>
		///		Creates a processor coil of the given <c>ProcessorCoilType</c> and on the specified communication socket.
		/// </summary>
		/// <param name="coilType">Type of the coil.</param>
		/// <param name="socket">The socket.</param>
		/// <returns><see cref="IProcessorCoil"/></returns>
		/// <exception cref="NotSupportedException">
		///		If the coil type is not supported an exception is thrown.
		/// </exception>
		public IProcessorCoil Create(ProcessorCoilType coilType, ICoilSocket socket)
		{
			// Only DCoilT is supported. Any other value throws NotSupportedException, so a new
			// coil type needs its own case here.
			switch(coilType)
			{
				case ProcessorCoilType.DCoilT: return new DCoilTDevice(socket);
				default: 
					throw new NotSupportedException($"Coil type {coilType} not supported!");
			}
		}
	}
}
