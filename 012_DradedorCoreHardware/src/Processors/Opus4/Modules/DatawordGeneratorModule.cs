/*
 * Copies the implant settings from the stimulation metadata into the dataword generator set and
 * encodes the dataword protocol as a numeric code, throwing for protocols it does not handle.
 */
using System;
using Dradedor.Core.Hardware.Processors.Opus4.Metadata;
using Dradedor.Core.Hardware.Processors.Opus4.ParameterSets;

namespace Dradedor.Core.Hardware.Processors.Opus4.Modules
{
    internal class DatawordGeneratorModule
    {
        internal static void Assemble(StimulationMetadata stmMd, DatawordGeneratorParameterSet dwgenPs)
        {
            dwgenPs.StaticDataWord.ImplantOperationMode = stmMd.ImplantOperationMode;
            dwgenPs.StaticDataWord.InterPhaseGap = stmMd.InterPhaseGap;
            dwgenPs.StaticDataWord.DatawordProtocol = stmMd.DatawordProtocol;

            dwgenPs.StaticDataWord.ImplantId.Set((int)stmMd.ImplantId);

            // StaticDuration is scaled by 0.6 and rounded with Math.Round's default to-even
            // midpoint rule, so 10 becomes 6 and 35 becomes 21.
            dwgenPs.StaticDataWord.StaticDuration.Set((int)Math.Round(stmMd.StaticDuration * 0.6));

            // Codes are 0 for Dp40X, 1 for Dp40C, 3 for Dp40Plus and 2 for Dp40PlusPlus. The
            // fields above are already written when an unsupported protocol throws.
            switch (stmMd.DatawordProtocol)
            {
                case StmDatawordProtocol.Dp40X:
                {
                    dwgenPs.DataProtocol.Set(0);
                    break;
                }

                case StmDatawordProtocol.Dp40C:
                {
                    dwgenPs.DataProtocol.Set(1);
                    break;
                }

                case StmDatawordProtocol.Dp40Plus:
                {
                    // NOTE, since CI24 it appears to be the expected order
                    dwgenPs.DataProtocol.Set(3);
                    break;
                }

                case StmDatawordProtocol.Dp40PlusPlus:
                {
                    dwgenPs.DataProtocol.Set(2);
                    break;
                }

                case StmDatawordProtocol.Dp40PlusPlusExtended:
                {
                    // Both the extended and modified variants throw here, although DefaultsModule
                    // accepts them.
                    throw new NotSupportedException("The data word DP40++E is not supported!");
                }

                case StmDatawordProtocol.Dp40PlusPlusModified:
                {
                    throw new NotSupportedException("The data word DP40++M is not supported!");
                }

                default:
                {
                    throw new NotSupportedException("Invalid data word!");
                }
            }
        }
    }
}
