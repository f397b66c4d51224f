namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class FittingChannel
  {
    public FittingChannel(
      byte electrodeChannelIndex,
      bool isFineStructure,
      Stimulation stimulation,
      FrequencyBand frequencyBand
    )
    {
      ElectrodeChannelIndex = electrodeChannelIndex;
      IsFineStructure = isFineStructure;
      Stimulation = stimulation;
      FrequencyBand = frequencyBand;
    }

    public byte ElectrodeChannelIndex { get; }

    public bool IsFineStructure { get; }

    public Stimulation Stimulation { get; }

    public FrequencyBand FrequencyBand { get; }
  }
}
