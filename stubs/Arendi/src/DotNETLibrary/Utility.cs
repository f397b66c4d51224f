// Stand-in for the Arendi .NET library's helpers (namespace Utility): little-endian buffer access and
// event raising, doing their real work. Also holds the AspLib namespace that one caller imports.
using System;

namespace Arendi.DotNETLibrary.Utility
{
    public static class BufferAccess
    {
        public static ushort ReadUInt16LittleEndian(byte[] buffer, int offset) =>
            (ushort)(buffer[offset] | buffer[offset + 1] << 8);

        public static uint ReadUInt32LittleEndian(byte[] buffer, int offset) =>
            (uint)(buffer[offset] | buffer[offset + 1] << 8 | buffer[offset + 2] << 16 | buffer[offset + 3] << 24);

        public static void WriteUInt32LittleEndian(uint value, byte[] buffer, int offset)
        {
            for (var i = 0; i < 4; i++)
                buffer[offset + i] = (byte)(value >> 8 * i);
        }
    }

    public static class EventHelper
    {
        /// <summary>Raises the event if anyone listens.</summary>
        public static void TriggerEvent<T>(EventHandler<T> handler, object sender, T args) => handler?.Invoke(sender, args);
    }
}

namespace Arendi.DotNETLibrary.AspLib
{
    // A caller imports this namespace but uses none of its types; this keeps the namespace in the assembly.
    internal static class NamespaceAnchor
    {
    }
}
