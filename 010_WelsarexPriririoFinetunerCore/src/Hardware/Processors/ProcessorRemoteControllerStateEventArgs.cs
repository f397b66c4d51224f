/*
 * Carries one immutable flag telling handlers whether a processor remote-controller state update
 * succeeded; the class does not derive from EventArgs.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public class ProcessorRemoteControllerStateEventArgs
    {
        private readonly bool _successfullyUpdated;

        public ProcessorRemoteControllerStateEventArgs(bool successfullyUpdated)
        {
            _successfullyUpdated = successfullyUpdated;
        }

        public bool SuccessfullyUpdated => _successfullyUpdated;
    }
}
