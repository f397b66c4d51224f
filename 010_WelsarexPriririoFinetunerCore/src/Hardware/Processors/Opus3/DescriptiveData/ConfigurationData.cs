/*
 * Maps a DescriptiveData node whose type resolves to this class onto three typed properties. Only
 * reading is implemented, and GetDescriptiveData throws NotSupportedException.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.DescriptiveData
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common;

    public class ConfigurationData : IDescriptiveDataObject
    {
        /// <summary>
        /// These are the ids under which values appear in DescriptiveData.Values.
        /// SetFromDescriptiveData reads only Side, InUse and HardwareSerial.
        /// </summary>
        public enum DescriptiveId
        {
            Identity = 0,
            CreationTime = 1,
            Name = 2,
            Side = 3,
            Implant = 4,
            Electrode = 5,
            Activated = 6,
            InUse = 7,
            CreationHardwareVersion = 8,
            SoftwareVersion = 9,
            SoftwareProductName = 10,
            ImplantSerialNumber = 11,
            HardwareSerial = 12,
            DataModelVersion = 13
        }

        public Side Side
        {
            get
            {
                return _side;
            }
            set
            {
                _side = value;
            }
        }

        public bool InUse
        {
            get
            {
                return _inUse;
            }
            set
            {
                _inUse = value;
            }
        }

        public string HardwareSerial
        {
            get
            {
                return _hardwareSerial;
            }
            set
            {
                _hardwareSerial = value;
            }
        }

        public void SetFromDescriptiveData(DescriptiveData descriptiveData)
        {
            // The node's type must resolve to exactly this class; otherwise
            // InvalidOperationException is thrown and nothing is set.
            if (descriptiveData.DescribedType != GetType())
            {
                throw new InvalidOperationException();
            }


            // The order in which the values are set are sorted acording to DescriptiveId.

            Side = (Side)descriptiveData.GetValue<byte>((int)DescriptiveId.Side);

            // GetValue<T> returns default when an id is missing or its boxed value is not exactly
            // T. So a missing InUse is false, a missing HardwareSerial is null, and the Side above
            // becomes (Side)0.
            InUse = descriptiveData.GetValue<bool>((int)DescriptiveId.InUse);

            HardwareSerial = descriptiveData.GetValue<string>((int)DescriptiveId.HardwareSerial);
        }

        public DescriptiveData GetDescriptiveData()
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            // Prints the three properties; a null HardwareSerial appears as empty text.
            string result = string.Empty +
                "== ConfigurationData ==" + Environment.NewLine +

                $"Side:   { Side }" + Environment.NewLine +
                $"InUse:  { InUse }" + Environment.NewLine +
                $"Hardware Serial:   {HardwareSerial}";

            return result;
        }

        private Side _side;

        private bool _inUse;

        private string _hardwareSerial;
    }
}
