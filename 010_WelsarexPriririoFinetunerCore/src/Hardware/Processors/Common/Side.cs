using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common
{
    /// <summary>
    /// Enum contains the available sides according to the fitting project.
    /// </summary>
    public enum Side : byte
    {
        None = 0,
        Both = 1,
        Left = 2,
        Right = 3,
        Undefined = 4,
        NotSet = 0xF,
        NotProcessor = 5
    }
}
