/*
 * Immutable event data pairing a FirmwareUpdateProgressState with an integer percentage. The
 * constructor stores both values as given, without any range check.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware
{
   public class FirmwareUpdateProgressEventArgs : EventArgs
   {
      private readonly FirmwareUpdateProgressState state;
      private readonly int percentage;
      public FirmwareUpdateProgressState State => state;
      public int Percentage => percentage;

      public FirmwareUpdateProgressEventArgs(FirmwareUpdateProgressState status, int percentage)
      {
         state = status;
         this.percentage = percentage;
      }
   }
}
