/*
 * Stored per-user setup, which holds NotDefined until a choice is saved.
 */
namespace Finetuner.Configuration.CommunicationInterface
{
    public class CommunicationInterfaceSetup
    {
        public CommunicationInterface CommunicationInterface { get; set; } = CommunicationInterface.NotDefined;
    }
}
