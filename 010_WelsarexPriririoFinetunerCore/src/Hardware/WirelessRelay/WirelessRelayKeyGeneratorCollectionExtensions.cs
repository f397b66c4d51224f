namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    using Welsarex.Priririo.Finetuner.Core.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Extensions for a collection of <see cref="IWirelessRelayKeyGenerator"/>.
    /// </summary>
    public static class WirelessRelayKeyGeneratorCollectionExtensions
    {
        /// <summary>
        /// Generates a wireless relay key.
        /// </summary>
        /// <remarks>
        /// This method tries to get a key from each item of the collection sequentially until one of them returns a key without failing.
        /// If every key generator fails, an <see cref="InvalidOperationException"/> is thrown instead.
        /// The input <paramref name="serialNumber"/> MUST be exactly 12 byte long and MUST represent the correct device.
        /// This may be the host iPhone serial number or the wireless relay BLE serial number. Using a wrong input serial number may yield to
        /// an invalid critical protection key. The authorization device type is never used by AudioLink, which sends a wrong value "By-Design".
        /// </remarks>
        /// <param name="keyGenerators">The collection of key generators to evaluate.</param>
        /// <param name="serialNumber">The serial number of the iPhone or wireless relay device (as in SDR).</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="authDeviceType">The device type used to authenticate to AudioLink.</param>
        /// <returns>The critical protection key.</returns>
        /// <exception cref="OperationCanceledException">Thrown if the operation is cancelled.</exception>
        /// <exception cref="InvalidOperationException">Thrown if no key generator yields a key.</exception>
        public static async Task<byte[]> GetWirelessRelayKey(this IEnumerable<IWirelessRelayKeyGenerator> keyGenerators, byte[] serialNumber, CancellationToken cancellationToken = default(CancellationToken), AuthDeviceType authDeviceType = AuthDeviceType.MobileApp)
        {
            // Generators are tried in enumeration order, so the collection order sets which key
            // source wins.
            foreach (var generator in keyGenerators)
            {
                // Cancellation is checked only between generators, so a generator that ignores the
                // token still runs to the end.
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new OperationCanceledException();
                }

                // Any failure of one generator, including a cancellation raised inside it, is
                // swallowed so that the next source can be tried.
                try
                {
                    var criticalProtectionKey = await generator.Get(serialNumber, cancellationToken, authDeviceType);
                    // The first result is returned as it is, even if it is null or empty, because
                    // only an exception moves on to the next generator.
                    return criticalProtectionKey;
                }
                catch (Exception e)
                {
                    // Failures are logged only at debug level, so in normal logs a fallback to a
                    // later generator goes unseen.
                    PortableLogger.Instance.Debug($"{nameof(WirelessRelayKeyGeneratorCollectionExtensions)}.{nameof(GetWirelessRelayKey)}", $"{e.Message} - {e.StackTrace}");
                }
            }

            // Reached when every generator throws, and also when the collection is empty.
            throw new InvalidOperationException($"Unable to obtain a master authentication key for a wireless relay");
        }
    }
}
