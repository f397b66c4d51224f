namespace Welsarex.Priririo.Finetuner.Core
{
    /// <summary>
    /// Exception texts; the formats take the type name, the expected and the actual value.
    /// </summary>
    internal static class Resources
    {
        public const string ArgumentInvalid = "The argument must be of type {0}.";
        public const string BaseWi2CPacketTheBytesToCompareMustBeTheSameLength = "The bytes to compare must be the same length.";
        public const string IncomingDataIsNotTheCorrectSize = "{0}: the incoming data is not the correct size (expected {1}, is {2}).";
        public const string IncomingDataNotTheCorrectSizeExpected = "{0}: the incoming data is not the correct size, expected {1}, is {2}.";
        public const string InvalidPacketWrongKeyOrPacketIdDoesNotMatch = "Invalid packet: wrong key or the packet id does not match.";
    }
}
