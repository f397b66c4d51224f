namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Packet
{
    public static class PacketExtensions
    {
        /// <summary>
        /// The first payload of type T down the chain of nested payloads, or null.
        /// </summary>
        public static T FindPayloadType<T>(this IPacket packet) where T : class, IPacket
        {
            for (var payload = packet?.Payload; payload != null; payload = payload.Payload)
            {
                if (payload is T found)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
