/*
 * Immutable pairing of an implant's physical serial number with its calibration data;
 * ContinuousPift checks the serial and may take the calibration from it.
 */
namespace Dradedor.Core.Pift
{
    public class PiftImplantTypeInfo
    {
        public PiftImplantTypeInfo(string physicalSerialNumber, ImplantCalibrationData calibrationData)
        {
            PhysicalSerialNumber = physicalSerialNumber;
            CalibrationData = calibrationData;
        }

        public string PhysicalSerialNumber { get; }

        public ImplantCalibrationData CalibrationData { get; }
    }
}
