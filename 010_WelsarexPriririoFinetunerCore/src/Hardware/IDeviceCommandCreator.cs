/*
 * Factory that creates device commands for the types listed in SupportedCommandTypes.
 */
using System;
using System.Collections.Generic;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IDeviceCommandCreator
    {
        IEnumerable<Type> SupportedCommandTypes { get; }

        IDeviceCommand CreateCommand(Type commandType);
    }
}
