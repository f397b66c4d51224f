using Arendi.DotNETLibrary.AspLib;
using Welsarex.Extensions;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Mode;
using JetBrains.Annotations;
using Dradedor.Core.Hardware;
using Dradedor.Core.Hardware.DataContexts;
using Dradedor.Core.Hardware.Exceptions;
using Dradedor.Core.Hardware.Simulation;
using Dradedor.Core.Hardware.Simulation.RestStorage;
using Dradedor.Core.Hardware.Simulation.RestStorage.Compound;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Exceptions;
using Dradedor.Core.Utility.Logging;
using Unity;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
	/// <summary>
	/// Cached processor device; all behaviour comes from BaseMedicalDeviceCached, this type only
	/// adds the IProcessor identity so it can be used where a processor is expected.
	/// </summary>
	public class ProcessorCached : BaseMedicalDeviceCached, IProcessor
	{
		/// <summary>
		/// Both arguments are passed straight to the base; when no id is given it is the empty
		/// string.
		/// </summary>
		public ProcessorCached([NotNull] string name, [NotNull] string id = "") : base(name, id)
		{
		}
	}
}
