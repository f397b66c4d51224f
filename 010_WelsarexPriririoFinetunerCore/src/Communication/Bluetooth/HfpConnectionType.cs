namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    /// <summary>
    /// Hands-free role to request when opening an IBluetoothHfpConnection.
    /// </summary>
    public enum HfpConnectionType : int
    {
        /**
         * The Handsfree profile 1.6 version AG role (also known as the AG role), meaning that the peer
         * device is playing the role of Audio Gateway.
         */
        Handsfree, 

        /**
         * The Handsfree profile 1.6 version HF role (also known as the HF mode), meaning that the peer
         * device is playing the role of Handsfree unit.
         */
        HandsfreeAudioGateway
    }
}
