/*
 * Byte codes returned for a remote control command. 0x00 and 0x09 both mean accepted, 0x09 without
 * an ASIC update, while 0x01 to 0x08 and 0x0A report refusals.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl
{
    public enum RemoteControlCommandReturnCode : byte 
    {
        FunctionAccepted                                = 0x00, // 0
        FunctionNotEnabled                              = 0x01, // 1
        FunctionNotPossible                             = 0x02, // 2
        FunctionNotPossibleEndOfRange                   = 0x03, // 3
        FunctionNotPossibleBusOccupied                  = 0x04, // 4
        FunctionNotPossibleUserControlsDisabled         = 0x05, // 5
        FunctionNotPossibleSameAsLast                   = 0x06, // 6
        CommandIllegalInSelectedStorageArea             = 0x07, // 7
        CommandIllegalInStorageState                    = 0x08, // 8
        FunctionAcceptedAsicNotUpdated                  = 0x09, // 9
        RemoteControlFunctionsPermanentlyDisabled       = 0x0A, // 10
        AuxiliarySwitchOperatedAsicNotUpdated           = 0x0B, // 11
        AsicUpdated                                     = 0x0E, // 14
        NotDefined                                      = 0x0F,  // 15
        /// <summary>
        /// 0x0C and 0x0D fill the gap before AsicUpdated, so every value from 0x00 to 0x0F has a
        /// name.
        /// </summary>
        AdcNotStarted = 0x0C,
        AdcStarted = 0x0D
    }
}
