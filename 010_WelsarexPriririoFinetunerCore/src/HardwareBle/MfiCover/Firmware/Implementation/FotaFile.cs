
/*
 * Turns one FOTA file byte array into two FirmwareImage objects parsed back to back: the FOTA
 * image first, then the application image.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    public class FotaFile
    {
        private readonly FirmwareImage _fotaImage;
        private readonly FirmwareImage _appImage;

        public FirmwareImage FotaImage
        {
            get
            {
                return _fotaImage;
            }
        }

        public FirmwareImage AppImage
        {
            get
            {
                return _appImage;
            }
        }

        public FotaFile(byte[] fileData)
        {
            uint offset = 0;

            _fotaImage = new FirmwareImage();
            _fotaImage.Parse(fileData, ref offset);

            // offset is passed by reference, so the application image is parsed from the position
            // the FOTA image parse left it at. Swapping these two blocks changes the result.
            _appImage = new FirmwareImage();
            _appImage.Parse(fileData, ref offset);
        }
    }
}
