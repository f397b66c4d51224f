/*
 * Immutable record of one fitting channel: its electrode channel, fine-structure flag, initial MCL
 * charge, stimulation and IFT result. EasFittingMap receives a list of these and hands it to the
 * FittingMap base.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class FittingChannel
    {
        /// <summary>
        /// Each argument is stored as given. Null references and negative or zero charges are not
        /// rejected.
        /// </summary>
        public FittingChannel(
            ElectrodeChannel electrodeChannel,
            bool isFineStructure,
            double initialMclCharge,
            Stimulation stimulation,
            IftMeasurementResult iftMeasurementResult)
        {
            ElectrodeChannel = electrodeChannel;
            IsFineStructure = isFineStructure;
            InitialMclCharge = initialMclCharge;
            Stimulation = stimulation;
            IftMeasurementResult = iftMeasurementResult;
        }

        public ElectrodeChannel ElectrodeChannel { get; }

        public bool IsFineStructure { get; }

        public double InitialMclCharge { get; }

        public Stimulation Stimulation { get; }

        public IftMeasurementResult IftMeasurementResult { get; }
    }
}
