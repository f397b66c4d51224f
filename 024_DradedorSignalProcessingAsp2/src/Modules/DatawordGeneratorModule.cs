/*
 * Copies the stimulation settings into the static data word, scaling StaticDuration_us by 0.6 and
 * rounding to an integer; 40 µs gives 24. It then maps the data word protocol to a numeric
 * DataProtocol code.
 */
using System;
using MathNet.Numerics.LinearAlgebra;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;

namespace Dradedor.SignalProcessing.Asp2.Modules
{
    /// <summary>
    /// Implement the assembler module for dataword generator.
    /// </summary>
    internal class DatawordGeneratorModule
    {
        internal static void Assemble(StimulationMetadata stmMd, DatawordGeneratorParameterSet dwgenPs)
        {
            dwgenPs.StaticDataWord.ImplantOperationMode = stmMd.ImplantOperationMode;
            dwgenPs.StaticDataWord.InterPhaseGap = stmMd.InterPhaseGap;
            dwgenPs.StaticDataWord.DatawordProtocol = stmMd.DatawordProtocol;
            dwgenPs.StaticDataWord.ImplantId.Set((int)stmMd.ImplantId);
            dwgenPs.StaticDataWord.PulsePhaseDuration.Set((int)Math.Round(stmMd.StaticDuration_us * 0.6));

            // The codes do not follow the enum order: Dp40Plus maps to 3 and Dp40PlusPlus to 2.
            // The throwing cases leave the static fields already written.
            switch (stmMd.DatawordProtocol)
            {
                case StmDatawordProtocol.Dp40X:
                    dwgenPs.DataProtocol.Set(0);
                    break;
                case StmDatawordProtocol.Dp40C:
                    dwgenPs.DataProtocol.Set(1);
                    break;
                case StmDatawordProtocol.Dp40Plus:
                    dwgenPs.DataProtocol.Set(3);
                    break;
                case StmDatawordProtocol.Dp40PlusPlus:
                    dwgenPs.DataProtocol.Set(2);
                    break;
                case StmDatawordProtocol.Dp40PlusPlusExtended:
                    throw new NotSupportedException("The data word DP40++E is not supported!");
                case StmDatawordProtocol.Dp40PlusPlusModified:
                    throw new NotSupportedException("The data word DP40++M is not supported!");
                default:
                    throw new NotSupportedException("Invalid data word!");
            }
        }
    }
}
