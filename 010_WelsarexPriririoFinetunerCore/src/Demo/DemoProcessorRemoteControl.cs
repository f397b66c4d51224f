/*
 * Simulates a processor's remote control for demo use. Each instance keeps four programs, each
 * with its own volume, threshold and step sizes, plus a status object that mirrors the selected
 * program. SendRemoteControlCommand waits out the timeout and applies the command to the selected
 * program or to the status flags. It then copies the status memory image and the I2Creq flag into
 * the command and marks it executed. Instances are cached per id through GetInstance, so state
 * carries across callers.
 */
using Welsarex.Core.Math;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;
using System.Collections.Generic;
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Demo
{
    public class DemoProcessorRemoteControl : IProcessorRemoteControl
    {
        /// <summary>
        /// Status object that every command updates and that is copied out to the caller after each
        /// command.
        /// </summary>
        private readonly AsicStatusTppe _asicStatus;

        /// <summary>
        /// Per-program volume and threshold state. Each level setter passes the value through
        /// Constrain(0, 30) before storing it, and each step setter through Constrain(0, 3).
        /// </summary>
        private class DspProgram
        {
            private int _volMin;

            public int VolMin
            {
                get { return _volMin; }
                set { _volMin = value.Constrain(0, 30); }
            }

            private int _volDef;

            public int VolDef
            {
                get { return _volDef; }
                set { _volDef = value.Constrain(0, 30); }
            }

            private int _thrMin;

            public int ThrMin
            {
                get { return _thrMin; }
                set { _thrMin = value.Constrain(0, 30); }
            }

            private int _thrDef;

            public int ThrDef
            {
                get { return _thrDef; }
                set { _thrDef = value.Constrain(0, 30); }
            }

            private int _stepVol;

            public int StepVol
            {
                get { return _stepVol; }
                set { _stepVol = value.Constrain(0, 3); }
            }

            private int _stepThr;

            public int StepThr
            {
                get { return _stepThr; }
                set { _stepThr = value.Constrain(0, 3); }
            }

            /// <summary>
            /// A stored step of s moves the value by s + 1. With StepVol 2, VolDef 13 becomes 16 on
            /// Up and 10 on Down, before Constrain is applied.
            /// </summary>
            public int AdjustVol(Direction direction)
            {
                int volChange = direction == Direction.Up ? StepVol + 1 : -(StepVol + 1);
                VolDef = VolDef + volChange;
                return VolDef;
            }

            public int AdjustThr(Direction direction)
            {
                int thrChange = direction == Direction.Up ? StepThr + 1 : -(StepThr + 1);
                ThrDef = ThrDef + thrChange;
                return ThrDef;
            }

            /// <summary>
            /// The constructor sets VolMin and ThrMin to the same starting values as VolDef and
            /// ThrDef, so these resets return a program to its initial levels.
            /// </summary>
            public int SetVolDefToMinimumDefaultValue()
            {
                VolDef = VolMin;
                return VolDef;
            }

            public int SetThrDefToMinimumDefaultValue()
            {
                ThrDef = ThrMin;
                return ThrDef;
            }
        }

        /// <summary>
        /// One entry per program, where index 0 is program 1. All four arrays need
        /// ImplementedPrograms entries or the constructor loop indexes past their end.
        /// </summary>
        private static readonly int[] VolValues = { 13, 13, 13, 13 };
        private static readonly int[] ThrValues = { 16, 16, 16, 20 };
        private static readonly int[] StepVolValues = { 2, 2, 2, 2 };
        private static readonly int[] StepThrValues = { 2, 2, 2, 2 };

        private const int FirstProgram = 1;
        private const int ImplementedPrograms = 4;

        /// <summary>
        /// Shared across all callers by id, so state such as the selected program and adjusted
        /// levels persists between GetInstance calls with the same id.
        /// </summary>
        private static readonly Dictionary<int, IProcessorRemoteControl> _instances = new Dictionary<int, IProcessorRemoteControl>();

        private DspProgram[] _programs;
        private DspProgram _selectedProgram;
        /// <summary>
        /// Set and cleared by the block and unblock commands, and reported on every successful
        /// command result.
        /// </summary>
        private bool _i2Creq;

        /// <summary>
        /// Creates and caches an instance the first time an id is used, and returns the cached one
        /// for that id afterwards. Calling the public constructor directly bypasses this cache.
        /// </summary>
        public static IProcessorRemoteControl GetInstance(int id)
        {
            if (!_instances.TryGetValue(id, out IProcessorRemoteControl instance))
            {
                var demoProcessorRemoteControl = new DemoProcessorRemoteControl();
                _instances[id] = demoProcessorRemoteControl;
                return demoProcessorRemoteControl;
            }

            return instance;
        }

        public DemoProcessorRemoteControl()
        {
            _asicStatus = new AsicStatusTppe();
            _programs = new DspProgram[ImplementedPrograms];
            for (int i = 0; i < ImplementedPrograms; i++)
                _programs[i] = new DspProgram { VolDef = VolValues[i], VolMin = VolValues[i], ThrDef = ThrValues[i], ThrMin = ThrValues[i], StepVol = StepVolValues[i], StepThr = StepThrValues[i] };

            // Starting status: microphone input, controls active, and program 1 (_programs[0])
            // with its volume and threshold copied into both the raw and scaled fields.
            _asicStatus.FinishedSp = true;
            _asicStatus.ControlsActive = true;
            _asicStatus.Mic = true;

            _selectedProgram = _programs[0];

            _asicStatus.StepVol = _selectedProgram.StepVol;
            _asicStatus.Vol = _selectedProgram.VolDef;
            _asicStatus.VolScaled = _selectedProgram.VolDef;
            _asicStatus.StepThr = _selectedProgram.StepThr;
            _asicStatus.Thr = _selectedProgram.ThrDef;
            _asicStatus.ThrScaled = _selectedProgram.ThrDef;
            _asicStatus.Prog = 1;
        }

        public bool SendRemoteControlCommand(RemoteControlCommandBase command, int timeout, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Simulates command latency by waiting on the token's handle for up to timeout
            // milliseconds. Index 0 means cancellation came first, so the command fails without
            // touching state. WaitHandle.WaitTimeout means the full delay elapsed, so the command
            // runs. With Timeout.Infinite and no cancellation, this call does not return.
            var waitHandles = new WaitHandle[] { cancellationToken.WaitHandle };
            var handle = WaitHandle.WaitAny(waitHandles, timeout);
            if (handle == 0)
            {
                command.InnerException = new System.OperationCanceledException();
                return false;
            }

            switch (command.RemoteControlCommand)
            {
                case RemoteControlCommand.VolumeUp:
                    _asicStatus.Vol = _asicStatus.VolScaled = _selectedProgram.AdjustVol(Direction.Up);
                    break;
                case RemoteControlCommand.VolumeDown:
                    _asicStatus.Vol = _asicStatus.VolScaled = _selectedProgram.AdjustVol(Direction.Down);
                    break;
                // Sensitivity moves opposite to threshold. SensitivityUp lowers ThrDef by one step
                // (16 to 13 with StepThr 2), and SensitivityDown raises it.
                case RemoteControlCommand.SensitivityUp:
                    _asicStatus.Thr = _asicStatus.ThrScaled = _selectedProgram.AdjustThr(Direction.Down);
                    break;
                case RemoteControlCommand.SensitivityDown:
                    _asicStatus.Thr = _asicStatus.ThrScaled = _selectedProgram.AdjustThr(Direction.Up);
                    break;
                case RemoteControlCommand.SetVolumeAndSensitivityToDefaultValues:
                    SetVolumeAndSensitivityToDefaultValues();
                    break;
                case RemoteControlCommand.ActivateMicrophone:
                    _asicStatus.Mic = true;
                    _asicStatus.Coil = false;
                    break;
                case RemoteControlCommand.ActivateTelecoil:
                    _asicStatus.Mic = false;
                    _asicStatus.Coil = true;
                    break;
                case RemoteControlCommand.ActivateMicrophoneTelecoilMix:
                    _asicStatus.Mic = true;
                    _asicStatus.Coil = true;
                    break;
                case RemoteControlCommand.SwitchToProgramNo1:
                    SelectProgram(1);
                    break;
                case RemoteControlCommand.SwitchToProgramNo2:
                    SelectProgram(2);
                    break;
                case RemoteControlCommand.SwitchToProgramNo3:
                    SelectProgram(3);
                    break;
                case RemoteControlCommand.SwitchToProgramNo4:
                    SelectProgram(4);
                    break;
                // Flips the monitor flag on each call.
                case RemoteControlCommand.EnableDisableMonitorOutput:
                    _asicStatus.MonitorStatus = _asicStatus.MonitorStatus ? false : true;
                    break;
                // Re-copies the selected program's current levels into the status without changing
                // them.
                case RemoteControlCommand.UpdateAsicStatus:
                    _asicStatus.Vol = _asicStatus.VolScaled = _selectedProgram.VolDef;
                    _asicStatus.Thr = _asicStatus.ThrScaled = _selectedProgram.ThrDef;
                    break;
                case RemoteControlCommand.BlockDataTimeSlotPhases:
                    _i2Creq = true;
                    break;
                case RemoteControlCommand.UnblockDataTimeSlotPhases:
                    _i2Creq = false;
                    break;
                case RemoteControlCommand.NoOperation:
                    // Do nothing
                    break;
                case RemoteControlCommand.SwitchToProgramNo5:
                    break;
                case RemoteControlCommand.SwitchToProgramNo6:
                    break;
                case RemoteControlCommand.SwitchToProgramNo7:
                    break;
            }

            // Every command that was not cancelled reaches this point, so it reports success along
            // with a fresh status image.
            command.AsicStatus = _asicStatus.MemoryImage;
            command.I2Creq = _i2Creq;
            command.SuccessfullyExecuted = true;

            return true;
        }

        private void SetVolumeAndSensitivityToDefaultValues()
        {
            _asicStatus.Vol = _asicStatus.VolScaled = _selectedProgram.SetVolDefToMinimumDefaultValue();
            _asicStatus.Thr = _asicStatus.ThrScaled = _selectedProgram.SetThrDefToMinimumDefaultValue();
        }

        /// <summary>
        /// Program numbers are 1-based: programId 4 selects _programs[3] and loads its threshold of
        /// 20, and values outside 1..4 throw. Each program keeps its own adjusted levels, so
        /// switching back to a program restores them.
        /// </summary>
        private void SelectProgram(int programId)
        {
            if (programId < FirstProgram || programId > ImplementedPrograms)
                throw new System.ArgumentOutOfRangeException(nameof(programId));

            _selectedProgram = _programs[programId - FirstProgram];
            _asicStatus.Vol = _asicStatus.VolScaled = _selectedProgram.VolDef;
            _asicStatus.Thr = _asicStatus.ThrScaled = _selectedProgram.ThrDef;
            _asicStatus.Prog = programId;
        }
    }
}
