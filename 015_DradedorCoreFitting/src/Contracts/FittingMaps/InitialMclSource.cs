/*
 * Pairs an initial MCL source type with a per-channel list of MCL charges.
 */
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Fitting.Contracts.FittingMaps
{
  public class InitialMclSource
  {
    public InitialMclSource(InitialMclSourceType type, IReadOnlyList<double> channelMclCharges)
    {
      Type = type;
      // Copied into a new array so the caller's list can change afterwards without effect.
      ChannelMclCharges = channelMclCharges.ToArray();
    }

    public InitialMclSourceType Type { get; }

    public IReadOnlyList<double> ChannelMclCharges { get; }
  }
}
