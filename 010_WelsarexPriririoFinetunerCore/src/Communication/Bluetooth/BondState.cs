/*
 * Bluetooth pairing progress: None, then Bonding, then Bonded.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    public enum BondState
    {
        None,
        Bonding,
        Bonded
    }
}
