/*
 * Pairs a firmware revision with its description strings; the list reference is kept as passed, so
 * caller changes show through.
 */
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    public class FirmwareInformation
    {
        public int Revision { get; }
        public List<string> Descriptions { get; }

        public FirmwareInformation(int revision, List<string> descriptions)
        {
            Revision = revision;
            Descriptions = descriptions;
        }
    }
}
