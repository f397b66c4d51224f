/*
 * Treats two device locations as equal only when both DeviceId and Timestamp match. The hash
 * combines the same two fields, so equal locations always hash alike.
 */
using System.Collections.Generic;
using Welsarex.Asgard.Backend.Models.DTO;

namespace Finetuner.Comparers
{
    class DeviceLocationTimestampDeviceIdComparer : IEqualityComparer<DeviceLocation>
    {
        public bool Equals(DeviceLocation x, DeviceLocation y)
        {
            return x.DeviceId == y.DeviceId && x.Timestamp == y.Timestamp;
        }

        public int GetHashCode(DeviceLocation obj)
        {
            return obj.Timestamp.GetHashCode() + obj.DeviceId.GetHashCode();
        }
    }
}
