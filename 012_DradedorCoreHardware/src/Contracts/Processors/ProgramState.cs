/*
 * Immutable value holding a program's number together with its volume and sensitivity.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors
{
    public struct ProgramState
    {
        public ProgramState(int number, int volume, int sensitivity)
        {
            Number = number;
            Volume = volume;
            Sensitivity = sensitivity;
        }

        public int Number { get; }
        public int Volume { get; }
        public int Sensitivity { get; }
    }
}
