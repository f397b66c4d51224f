// Stand-in for the Arendi BLE library, namespace Utility: advertising data items (plain values;
// nothing advertises to the stand-in central).
using System.Collections.Generic;
using System.Text;

namespace Arendi.BleLibrary.Utility
{
    /// <summary>Advertising data types, valued as the Bluetooth assigned AD type numbers.</summary>
    public enum AdvertiseInfoType
    {
        CompleteLocalName = 0x09,
        ManufacturerSpecificData = 0xFF
    }

    /// <summary>One advertising data structure: its type and its bytes.</summary>
    public class AdvertiseInfo
    {
        public AdvertiseInfo(AdvertiseInfoType type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        public AdvertiseInfoType Type { get; }
        public byte[] Data { get; }

        /// <summary>The data read as UTF-8 text (a device name).</summary>
        public string DataText => Encoding.UTF8.GetString(Data);
    }

    public class AdvertiseInfoList : List<AdvertiseInfo>
    {
        /// <summary>The first item of this type, or null.</summary>
        public AdvertiseInfo Find(AdvertiseInfoType type) => Find(info => info.Type == type);
    }
}
