/*
 * Immutable pair of a program number and its display name; ProgramEqualityComparer judges equality
 * by Number alone.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public class Program
    {
        private readonly int _number;
        private readonly string _name;

        public int Number => _number;

        public string Name => _name;

        public Program(int number, string name)
        {
            _number = number;
            _name = name;
        }
    }
}
