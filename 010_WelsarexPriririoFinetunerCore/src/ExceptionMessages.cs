namespace Welsarex.Priririo.Finetuner.Core
{
    internal static class ExceptionMessages
    {
        /// <summary>{0}: type, {1}: expected length, {2}: actual length.</summary>
        public const string WrongArrayLengthMessageFormat = "{0}: the data must be {1} bytes long, but is {2} bytes long.";
    }
}
