/*
 * Copies stimulation metadata into the static data word of dwgenPs and maps the dataword protocol
 * to a numeric DataProtocol code. The extended and modified DP40++ variants, and any unknown
 * protocol, throw NotSupportedException. By then the static fields have already been written.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using System;

namespace Dradedor.Legacy.SignalProcessing.Asp2.Modules
{
    internal class DatawordGeneratorModule
    {
        internal static void Assemble(StimulationMetadata stmMd, DatawordGeneratorParameterSet dwgenPs)
        {

            dwgenPs.StaticDataWord.ImplantOperationMode = stmMd.ImplantOperationMode;
            dwgenPs.StaticDataWord.InterPhaseGap = stmMd.InterPhaseGap;
            dwgenPs.StaticDataWord.DatawordProtocol = stmMd.DatawordProtocol;
            // The static duration on the next line is scaled by 0.6 and rounded with Math.Round's
            // default round-half-to-even rule. For example, 7 gives 4.2 and is stored as 4.
            dwgenPs.StaticDataWord.ImplantId.Set((int)stmMd.ImplantId);
// Only send "means" of the static durations
dwgenPs.StaticDataWord.StaticDuration.Set((int) Math.Round(stmMd.StaticDuration*(double) 0.6));

            // The codes do not follow declaration order: Dp40Plus is 3 and Dp40PlusPlus is 2.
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
