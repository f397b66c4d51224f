using System;

using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets {
    /// <summary>
    /// Class AsicStatusTppe.
    /// </summary>
    public class AsicStatusTppe : ByteParameter {
        /// <summary>
        /// The maximum unscaled volume
        /// </summary>
        public const int MaximumUnscaledVolume = 63;

        /// <summary>
        /// The maximum unscaled agc threshold
        /// </summary>
        public const int MaximumUnscaledAgcThreshold = 63;
        /// <summary>Sensitivity is shown as the inverse of the AGC threshold.</summary>
        public const int SensitivityMax = MaximumUnscaledAgcThreshold;

        /// <summary>
        /// The offset.
        /// </summary>
        private const int Offset = 10;
        #region "Fields"

        /// <summary>
        /// The Software/Kommunikation active
        /// </summary>
        private bool _swActive;

        /// <summary>
        /// The Volume threshold active
        /// </summary>
        private bool _swVolThrz;

        /// <summary>
        /// The Unscaled Volume setting
        /// </summary>
        private int _vol;

        /// <summary>
        /// The Coil aktive
        /// </summary>
        private bool _swCoilActive;

        /// <summary>
        /// The Coil mix
        /// </summary>
        private bool _swCoilMix;

        /// <summary>
        /// The Scaled Volume setting
        /// </summary>
        private int _volScaled;

        /// <summary>
        /// The Coil rot togz
        /// </summary>
        private bool _swCoilRotTogz;

        /// <summary>
        /// The Unscaled AGC Threshold
        /// </summary>
        private int _thr;

        /// <summary>
        /// The Scaled AGC Threshold
        /// </summary>
        private int _thrScaled;

        /// <summary>
        /// The Finished Sp.
        /// Finished = 0 aktiv, 1 inaktiv
        /// </summary>
        private bool _finishedSp;

        /// <summary>
        /// The Controls active
        /// </summary>
        private bool _controlsActive;

        /// <summary>
        /// The General finished flag
        /// </summary>
        private bool _genFinished;

        /// <summary>
        /// The Coil
        /// </summary>
        private bool _coil;

        /// <summary>
        /// The Mic
        /// </summary>
        private bool _mic;

        /// <summary>
        /// The Program
        /// </summary>
        private int _prog;

        /// <summary>
        /// The step volume size
        /// </summary>
        private int _stepVol;

        /// <summary>
        /// The default volume value
        /// </summary>
        private int _defVol;

        /// <summary>
        /// The step threshold size
        /// </summary>
        private int _stepThr;

        /// <summary>
        /// The default threshold value
        /// </summary>
        private int _defThr;

        /// <summary>
        /// The Write protection
        /// </summary>
        private bool _wp;

        /// <summary>
        /// The Write success
        /// </summary>
        private bool _writeSuccess;

        /// <summary>
        /// The Cxz
        /// </summary>
        private bool _cxz;

        /// <summary>
        /// The monitoering status active
        /// </summary>
        private bool _monitoringStatus;

        /// <summary>
        /// The monitoering command active
        /// </summary>
        private bool _monitorEnable;

        /// <summary>
        /// The acknowledge hardware read
        /// </summary>
        private bool _nakHwRead;

        /// <summary>
        /// The cyclic redundancy check hardware read
        /// </summary>
        private bool _crcHwRead;

        /// <summary>
        /// The acknowledge i2 c master read
        /// </summary>
        private bool _naki2CMaster;

        /// <summary>
        /// The cyclic redundancy check i2 c master read
        /// </summary>
        private bool _crci2CMaster;

        /// <summary>
        /// The timeout dsp
        /// </summary>
        private bool _timeoutDsp;

        /// <summary>
        /// The timeout WM
        /// </summary>
        private bool _timeoutWm;

        /// <summary>
        /// The acknowledge system read
        /// </summary>
        private bool _nakSysRead;

        /// <summary>
        /// The check acknowledge system read
        /// </summary>
        private bool _chkaSysRead;

        /// <summary>
        /// The acknowledge program read
        /// </summary>
        private bool _nakProgRead;

        /// <summary>
        /// The cyclic redundancy checl program read
        /// </summary>
        private bool _crcProgRead;

        /// <summary>
        /// The ram s corrupted
        /// </summary>
        private bool _ramSCorrupted;

        /// <summary>
        /// The ram a corrupted
        /// </summary>
        private bool _ramACorrupted;

        /// <summary>
        /// The watchdog dsp
        /// </summary>
        private bool _watchdogDsp;

        /// <summary>
        /// The battery low
        /// </summary>
        private bool _batteryLow;

        /// <summary>
        /// The Battery below warn
        /// </summary>
        private bool _vbatBelowWarn;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AsicStatusTppe"/> class.
        /// </summary>
        public AsicStatusTppe() : base(10) {
        }

        /// <summary>
        /// The battery voltage is below the warning level.
        /// </summary>
        public bool BatteryEmpty() => VbatBelowWarn;

        #region "Properties"

        /// <summary>
        /// Gets or sets a value indicating whether [software/kommunikation active].
        /// </summary>
        /// <value><c>true</c> if [software/kommunikation active]; otherwise, <c>false</c>.</value>
        public bool SwActive {
            get => _swActive;
            set => _swActive = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [volume threshold active].
        /// </summary>
        /// <value><c>true</c> if [volume threshold active]; otherwise, <c>false</c>.</value>
        public bool SwVolThrz {
            get => _swVolThrz;
            set => _swVolThrz = value;
        }

        /// <summary>
        /// Gets or sets the unscaled volume (Range  0..63)
        /// </summary>
        /// <value>The vol.</value>
        public int Vol {
            get => _vol;
            set => _vol = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [coil active].
        /// </summary>
        /// <value><c>true</c> if [coil active]; otherwise, <c>false</c>.</value>
        public bool SwCoilActive {
            get => _swCoilActive;
            set => _swCoilActive = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [coil mix].
        /// </summary>
        /// <value><c>true</c> if [coil mix]; otherwise, <c>false</c>.</value>
        public bool SwCoilMix {
            get => _swCoilMix;
            set => _swCoilMix = value;
        }

        /// <summary>
        /// Gets or sets the scaled volume setting (Range  0..63).
        /// </summary>
        /// <value>The volume scaled.</value>
        public int VolScaled {
            get => _volScaled;
            set => _volScaled = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [coil rot togz].
        /// </summary>
        /// <value><c>true</c> if [coil rot togz]; otherwise, <c>false</c>.</value>
        public bool SwCoilRotTogz {
            get => _swCoilRotTogz;
            set => _swCoilRotTogz = value;
        }

        /// <summary>
        /// Gets or sets the unscaled thr (Range  0..63)
        /// </summary>
        /// <value>The thr.</value>
        public int Thr {
            get => _thr;
            set => _thr = value;
        }

        /// <summary>
        /// Gets or sets the thr scaled.
        /// </summary>
        /// <value>The thr scaled.</value>
        public int ThrScaled {
            get => _thrScaled;
            set => _thrScaled = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [finished sp].
        /// </summary>
        /// <value><c>true</c> if [finished sp]; otherwise, <c>false</c>.</value>
        public bool FinishedSp {
            get => _finishedSp;
            set => _finishedSp = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [controls active].
        /// </summary>
        /// <value><c>true</c> if [controls active]; otherwise, <c>false</c>.</value>
        public bool ControlsActive {
            get => _controlsActive;
            set => _controlsActive = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [general finished].
        /// </summary>
        /// <value><c>true</c> if [general finished]; otherwise, <c>false</c>.</value>
        public bool GenFinished {
            get => _genFinished;
            set => _genFinished = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the coil is connected (1) or not (0).
        /// </summary>
        /// <value><c>true</c> if coil is connected (1) or not (0); otherwise, <c>false</c>.</value>
        public bool Coil {
            get => _coil;
            set => _coil = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [microphone].
        /// </summary>
        /// <value><c>true</c> if microphone; otherwise, <c>false</c>.</value>
        public bool Mic {
            get => _mic;
            set => _mic = value;
        }

        /// <summary>
        /// Gets or sets the prog.
        /// </summary>
        /// <value>The prog.</value>
        public int Prog {
            get => _prog;
            set => _prog = value;
        }

        /// <summary>
        /// Gets or sets the size of the step volume.
        /// </summary>
        /// <value>The size of the step volume.</value>
        public int StepVol {
            get => _stepVol;
            set => _stepVol = value;
        }

        /// <summary>
        /// Gets or sets the default volume value.
        /// </summary>
        /// <value>The default volume value.</value>
        public int DefVol {
            get => _defVol;
            set => _defVol = value;
        }

        /// <summary>
        /// Gets or sets the size of the step thr.
        /// </summary>
        /// <value>The size of the step thr.</value>
        public int StepThr {
            get => _stepThr;
            set => _stepThr = value;
        }

        /// <summary>
        /// Gets or sets the default thr value.
        /// </summary>
        /// <value>The default thr value.</value>
        public int DefThr {
            get => _defThr;
            set => _defThr = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [write protected].
        /// </summary>
        /// <value><c>true</c> if [write protected]; otherwise, <c>false</c>.</value>
        public bool Wp {
            get => _wp;
            set => _wp = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [write success].
        /// </summary>
        /// <value><c>true</c> if [write success]; otherwise, <c>false</c>.</value>
        public bool WriteSuccess {
            get => _writeSuccess;
            set => _writeSuccess = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [CXZ].
        /// </summary>
        /// <value><c>true</c> if [CXZ]; otherwise, <c>false</c>.</value>
        public bool Cxz {
            get => _cxz;
            set => _cxz = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [monitor status].
        /// </summary>
        /// <value><c>true</c> if [monitor status]; otherwise, <c>false</c>.</value>
        public bool MonitorStatus {
            get => _monitoringStatus;
            set => _monitoringStatus = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [monitor enable].
        /// </summary>
        /// <value><c>true</c> if [monitor enable]; otherwise, <c>false</c>.</value>
        public bool MonitorEnable {
            get => _monitorEnable;
            set => _monitorEnable = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [nak hw read].
        /// </summary>
        /// <value><c>true</c> if [nak hw read]; otherwise, <c>false</c>.</value>
        public bool NakHwRead {
            get => _nakHwRead;
            set => _nakHwRead = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [CRC hw read].
        /// </summary>
        /// <value><c>true</c> if [CRC hw read]; otherwise, <c>false</c>.</value>
        public bool CrcHwRead {
            get => _crcHwRead;
            set => _crcHwRead = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [nak I2 c master].
        /// </summary>
        /// <value><c>true</c> if [nak I2 c master]; otherwise, <c>false</c>.</value>
        public bool NakI2CMaster {
            get => _naki2CMaster;
            set => _naki2CMaster = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [CRC I2 c master].
        /// </summary>
        /// <value><c>true</c> if [CRC I2 c master]; otherwise, <c>false</c>.</value>
        public bool CrcI2CMaster {
            get => _crci2CMaster;
            set => _crci2CMaster = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [timeout DSP].
        /// </summary>
        /// <value><c>true</c> if [timeout DSP]; otherwise, <c>false</c>.</value>
        public bool TimeoutDsp {
            get => _timeoutDsp;
            set => _timeoutDsp = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [timeout wm].
        /// </summary>
        /// <value><c>true</c> if [timeout wm]; otherwise, <c>false</c>.</value>
        public bool TimeoutWm {
            get => _timeoutWm;
            set => _timeoutWm = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [nak sys read].
        /// </summary>
        /// <value><c>true</c> if [nak sys read]; otherwise, <c>false</c>.</value>
        public bool NakSysRead {
            get => _nakSysRead;
            set => _nakSysRead = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [chk a sys read].
        /// </summary>
        /// <value><c>true</c> if [chk a sys read]; otherwise, <c>false</c>.</value>
        public bool ChkASysRead {
            get => _chkaSysRead;
            set => _chkaSysRead = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [nak prog read].
        /// </summary>
        /// <value><c>true</c> if [nak prog read]; otherwise, <c>false</c>.</value>
        public bool NakProgRead {
            get => _nakProgRead;
            set => _nakProgRead = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [CRC prog read].
        /// </summary>
        /// <value><c>true</c> if [CRC prog read]; otherwise, <c>false</c>.</value>
        public bool CrcProgRead {
            get => _crcProgRead;
            set => _crcProgRead = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ram s corrupted].
        /// </summary>
        /// <value><c>true</c> if [ram s corrupted]; otherwise, <c>false</c>.</value>
        public bool RamSCorrupted {
            get => _ramSCorrupted;
            set => _ramSCorrupted = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [ram a corrupted].
        /// </summary>
        /// <value><c>true</c> if [ram a corrupted]; otherwise, <c>false</c>.</value>
        public bool RamACorrupted {
            get => _ramACorrupted;
            set => _ramACorrupted = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [watchdog DSP].
        /// </summary>
        /// <value><c>true</c> if [watchdog DSP]; otherwise, <c>false</c>.</value>
        public bool WatchdogDsp {
            get => _watchdogDsp;
            set => _watchdogDsp = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [battery low].
        /// </summary>
        /// <value><c>true</c> if [battery low]; otherwise, <c>false</c>.</value>
        public bool BatteryLow {
            get => _batteryLow;
            set => _batteryLow = value;
        }

        /// <summary>
        /// Gets or sets a value indicating whether VbatBelowWarn set.
        /// </summary>
        /// <value><c>true</c> if VbatBelowWarn is set; otherwise, <c>false</c>.</value>
        public bool VbatBelowWarn {
            get => _vbatBelowWarn;
            set => _vbatBelowWarn = value;
        }
        #endregion

        /// <summary>
        /// Assembles this instance.
        /// </summary>
        /// <returns>[] Byte.</returns>
        protected override byte[] Assemble() {
            // The buffer starts all zero, so any bit not set below goes out as 0. This includes
            // bit 7 of byte 9 and bits 2 to 4 of byte 7.
            var buffer = new byte[Size];

            // Byte 0 packs the volume into bits 0 to 5, with the two flags in bits 6 and 7. The
            // plain assignment must come before the SetBitValue calls because it overwrites the
            // whole byte. The 0x3F mask keeps an out-of-range volume from spilling into the flag
            // bits. For example, Vol = 70 gives 70 & 0x3F = 6, so a value above
            // MaximumUnscaledVolume wraps rather than failing.
            buffer[0] = (byte) (Vol & 0x3F);
            buffer[0] = buffer[0].SetBitValue(7, SwActive);
            buffer[0] = buffer[0].SetBitValue(6, SwVolThrz);
            // Byte 1 follows the same layout: the scaled volume sits in bits 0 to 5, coil mix in
            // bit 6 and coil active in bit 7.
            buffer[1] = (byte) (VolScaled & 0x3F);
            buffer[1] = buffer[1].SetBitValue(6, SwCoilMix);
            buffer[1] = buffer[1].SetBitValue(7, SwCoilActive);
            // Byte 2 holds the unscaled threshold in bits 0 to 5 and the coil rot togz flag in bit
            // 6. Bit 7 is left at 0.
            buffer[2] = (byte) (Thr & 0x3F);
            buffer[2] = buffer[2].SetBitValue(6, SwCoilRotTogz);
            // Byte 3 carries only the scaled threshold. Bits 6 and 7 are always 0.
            buffer[3] = (byte) (ThrScaled & 0x3F);
            buffer[4] = (byte) (Prog);
            // Bits 3 to 7 of byte 4 are flags. They are set after the program value so that each
            // one ends up exactly as its property says.
            buffer[4] = buffer[4].SetBitValue(3, Mic);
            buffer[4] = buffer[4].SetBitValue(4, Coil);
            buffer[4] = buffer[4].SetBitValue(5, GenFinished);
            buffer[4] = buffer[4].SetBitValue(6, ControlsActive);
            buffer[4] = buffer[4].SetBitValue(7, FinishedSp);
            // Byte 5 holds the default volume in bits 0 to 5 and the step size in bits 6 and 7.
            // StepVol is masked to two bits before the shift, so StepVol = 3 gives 3 << 6 = 0xC0,
            // and larger values keep only their low two bits.
            buffer[5] = (byte) (DefVol & 0x3F);
            buffer[5] |= (byte) ((StepVol & 0x03) << 6);
            // Byte 6 uses the same layout as byte 5, holding the default threshold and the
            // threshold step.
            buffer[6] = (byte) (DefThr & 0x3F);
            buffer[6] |= (byte) ((StepThr & 0x03) << 6);
            // Byte 7 holds the monitoring and write status bits: bit 0 is enable, bit 1 is status,
            // bit 5 is CXZ, bit 6 is write success and bit 7 is write protection.
            buffer[7] = buffer[7].SetBitValue(0, MonitorEnable);
            buffer[7] = buffer[7].SetBitValue(1, MonitorStatus);
            buffer[7] = buffer[7].SetBitValue(5, Cxz);
            buffer[7] = buffer[7].SetBitValue(6, WriteSuccess);
            buffer[7] = buffer[7].SetBitValue(7, Wp);
            // Byte 8 holds one communication error flag per bit, from bit 0 up to bit 7.
            buffer[8] = buffer[8].SetBitValue(0, ChkASysRead);
            buffer[8] = buffer[8].SetBitValue(1, NakSysRead);
            buffer[8] = buffer[8].SetBitValue(2, TimeoutWm);
            buffer[8] = buffer[8].SetBitValue(3, TimeoutDsp);
            buffer[8] = buffer[8].SetBitValue(4, CrcI2CMaster);
            buffer[8] = buffer[8].SetBitValue(5, NakI2CMaster);
            buffer[8] = buffer[8].SetBitValue(6, CrcHwRead);
            buffer[8] = buffer[8].SetBitValue(7, NakHwRead);
            // Byte 9 holds the memory, watchdog and battery flags in bits 0 to 6.
            buffer[9] = buffer[9].SetBitValue(0, VbatBelowWarn);
            buffer[9] = buffer[9].SetBitValue(1, BatteryLow);
            buffer[9] = buffer[9].SetBitValue(2, WatchdogDsp);
            buffer[9] = buffer[9].SetBitValue(3, RamACorrupted);
            buffer[9] = buffer[9].SetBitValue(4, RamSCorrupted);
            buffer[9] = buffer[9].SetBitValue(5, CrcProgRead);
            buffer[9] = buffer[9].SetBitValue(6, NakProgRead);

            return buffer;
        }

        /// <summary>
        /// Sets from image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <exception cref="ArgumentNullException">image</exception>
        /// <exception cref="ArgumentException"></exception>
        public override void SetFromImage(byte[] image) {
            // A null image is rejected before any field changes, so the instance keeps its
            // previous state.
            if(null == image) {
                throw new ArgumentNullException(nameof(image));
            }

            // The image must be exactly Size bytes, which is 10 for this class. A shorter or
            // longer image throws before any property is assigned, so a failed call never leaves a
            // half-updated object.
            if (image.Length != Size) {
                throw new ArgumentException($"Cannot set {GetType().Name} from image with {Size} Bytes because image size is {image.Length} Bytes!");
            }

            // Each field is read back from the same byte and bit positions that Assemble writes.
            // Changing a position in one method means changing it in the other as well.
            SwActive = image[0].GetBitValue(7);
            SwVolThrz = image[0].GetBitValue(6);
            // The 63 mask (0x3F) strips the two flag bits, so the value always falls in 0 to 63.
            // For example, byte 0xC5 gives Vol = 5 with both flags true.
            Vol = image[0] & Convert.ToByte(63);
            SwCoilActive = image[1].GetBitValue(7);
            SwCoilMix = image[1].GetBitValue(6);
            VolScaled = image[1] & Convert.ToByte(63);
            SwCoilRotTogz = image[2].GetBitValue(6);
            Thr = image[2] & Convert.ToByte(63);
            ThrScaled = image[3] & Convert.ToByte(63);
            FinishedSp = image[4].GetBitValue(7);
            ControlsActive = image[4].GetBitValue(6);
            GenFinished = image[4].GetBitValue(5);
            Coil = image[4].GetBitValue(4);
            Mic = image[4].GetBitValue(3);
            // Bits 0 to 2 hold the program, so the program read back is in 0 to 7. Bits 3 to 7 of
            // this byte are the flags read just above.
            Prog = image[4] & Convert.ToByte(7);
            StepVol = (image[5] & Convert.ToByte(192)) >> 6;
            // The default volume takes the low six bits of byte 5, so it is always in 0 to 63.
            DefVol = image[5] & Convert.ToByte(63);
            StepThr = (image[6] & Convert.ToByte(192)) >> 6;
            // The default threshold takes the low six bits of byte 6, the same as the default
            // volume.
            DefThr = image[6] & Convert.ToByte(63);
            Wp = image[7].GetBitValue(7);
            WriteSuccess = image[7].GetBitValue(6);
            Cxz = image[7].GetBitValue(5);
            MonitorStatus = image[7].GetBitValue(1);
            MonitorEnable = image[7].GetBitValue(0);
            NakHwRead = image[8].GetBitValue(7);
            CrcHwRead = image[8].GetBitValue(6);
            NakI2CMaster = image[8].GetBitValue(5);
            CrcI2CMaster = image[8].GetBitValue(4);
            TimeoutDsp = image[8].GetBitValue(3);
            TimeoutWm = image[8].GetBitValue(2);
            NakSysRead = image[8].GetBitValue(1);
            ChkASysRead = image[8].GetBitValue(0);
            // Bit 7 of byte 9 is not read, which matches Assemble leaving it at 0.
            NakProgRead = image[9].GetBitValue(6);
            CrcProgRead = image[9].GetBitValue(5);
            RamSCorrupted = image[9].GetBitValue(4);
            RamACorrupted = image[9].GetBitValue(3);
            WatchdogDsp = image[9].GetBitValue(2);
            BatteryLow = image[9].GetBitValue(1);
            VbatBelowWarn = image[9].GetBitValue(0);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString() {
            // The header has no line break after it, so the first field appears on the same line.
            var s = $"Status_TPPE_2:";
            // The texts in brackets describe bit values, but the casts print the booleans as True
            // or False, not as 0 or 1.
            s += $"    SW active (0=Off, 1=On) = {(bool) SwActive}\r\n";
            s += $"    SwVolThrz (0=Inactive, 1=Active) = {(bool) SwVolThrz}\r\n";
            s += $"    Volume = {(int) Vol}\r\n";
            s += $"    CoilActive (0=Off, 1=On) = {(bool) SwCoilActive}\r\n";
            s += $"    CoilMix (0=no Mic, 1=Mic mixed on top of coil) = {(bool) SwCoilMix}\r\n";
            s += $"    VolScaled = {(int) VolScaled}\r\n";
            s += $"    CoilRotTogz (0=Inactive, 1=Active) = {(bool) SwCoilRotTogz}\r\n";
            s += $"    Threshold = {(int) Thr}\r\n";
            s += $"    ThrzScaled = {(int) ThrScaled}\r\n";
            // These lines reuse the wording of the flag names. For FinishedSp, true here means bit
            // 7 of byte 4 is 1, which the label calls inaktiv.
            s += $"    FinishedSp (0=aktiv,1=inaktiv) = {(bool) FinishedSp}\r\n";
            s += $"    BinControls active = {(bool) ControlsActive}\r\n";
            s += $"    GenFinished = {(bool) GenFinished}\r\n";
            s += $"    Coil = {(bool) Coil}\r\n";
            s += $"    Mic = {(bool) Mic}\r\n";
            s += $"    Prog = {(int) Prog}\r\n";
            s += $"    Step_Vol = {(int) StepVol}\r\n";
            s += $"    Default_Vol = {(int) DefVol}\r\n";
            s += $"    Step_Thrz = {(int) StepThr}\r\n";
            s += $"    Default_Thrz = {(int) DefThr}\r\n";
            s += $"    WP (1=aktiv) = {(bool) Wp}\r\n";
            s += $"    WriteSuccess (1=Timeout) = {(bool) WriteSuccess}\r\n";
            s += $"    CXZ (1=CXZ aktiv, 0=CXZ inaktiv) = {(bool) Cxz}\r\n";
            s += $"    MonitorStatus (enabled in Status2) = {(bool) MonitorStatus}\r\n";
            s += $"    MonitorEnable (enable in Cmd0_Bin) = {(bool) MonitorEnable}\r\n";
            s += $"    NAK_HW_Read = {(bool) NakHwRead}\r\n";
            s += $"    CRC_HW_Read = {(bool) CrcHwRead}\r\n";
            s += $"    NAK_I2C_Master = {(bool) NakI2CMaster}\r\n";
            s += $"    CRC_I2C_Master = {(bool) CrcI2CMaster}\r\n";
            s += $"    Timeout_DSP = {(bool) TimeoutDsp}\r\n";
            s += $"    Timeout_WM = {(bool) TimeoutWm}\r\n";
            s += $"    NAK_Sys_Read = {(bool) NakSysRead}\r\n";
            s += $"    CHK_A_Sys_Read = {(bool) ChkASysRead}\r\n";
            s += $"    NAK_Prog_Read = {(bool) NakProgRead}\r\n";
            s += $"    CRC_Prog_Read = {(bool) CrcProgRead}\r\n";
            s += $"    RAM_S_Corrupted = {(bool) RamSCorrupted}\r\n";
            s += $"    RAM_A_Corrupted = {(bool) RamACorrupted}\r\n";
            s += $"    Watchdog_DSP = {(bool) WatchdogDsp}\r\n";
            s += $"    BatteryLow = {(bool) BatteryLow}\r\n";
            // The last line ends without a line break, so callers that join several summaries must
            // add their own separator.
            s += $"    VbatBelowWarn = {(bool) VbatBelowWarn}";

            return s;
        }
    }
}
