/*
 * Immutable event data holding a single FotaStatus, set once in the constructor and read through
 * Status.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
   public class FotaCompletedEventArgs : EventArgs
   {
      private readonly FotaStatus status;
      public FotaStatus Status => status;

      public FotaCompletedEventArgs(FotaStatus status)
      {
         this.status = status;
      }
   }
}
