/*
 * Treats locations whose positions are closer than 20, as measured by ExtendedPin.Distance, as one
 * location, for grouping map pins.
 */
using System.Collections.Generic;
using Finetuner.Controls;
using Welsarex.Asgard.Backend.Models.DTO;
using Xamarin.Forms.Maps;

namespace Finetuner.Comparers
{
    public class DevicesLocationComparer : IEqualityComparer<DeviceLocation>
    {
        const int mapPinsClusteringRadius = 20;
        
        public bool Equals(DeviceLocation a, DeviceLocation b)
        {
            // A null Latitude or Longitude makes Value throw InvalidOperationException.
            return ExtendedPin.Distance(new Position(a.Latitude.Value, a.Longitude.Value), new Position(b.Latitude.Value, b.Longitude.Value)) < mapPinsClusteringRadius;
        }

        public int GetHashCode(DeviceLocation location)
        {
            // A constant hash is needed because nearby positions share no hash, so hash-based
            // operations compare every pair through Equals.
            return 1;
        }
    }
}
