/*
 * Demo processor that adds a numeric processor id and an attached remote-control object to the
 * cached processor base. Both setters raise a property-change notification only when the value
 * actually changes.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;

namespace Welsarex.Priririo.Finetuner.Core.Demo
{
    public class DemoProcessor : ProcessorCached
    {
        public DemoProcessor(string name, string id = "")
            : base(name, id)
        {
        }

        private int processorId;

        public int ProcessorId
        {
            get { return processorId; }
            set
            {
                if (processorId == value)
                    return;

                processorId = value;
                OnPropertyChanged(nameof(ProcessorId));
            }
        }

        private IProcessorRemoteControl remoteControl;

        public IProcessorRemoteControl RemoteControl
        {
            get { return remoteControl; }
            set
            {
                // The static Equals handles a null current or new value without throwing, and an
                // unchanged value raises no notification.
                if (Equals(remoteControl, value))
                    return;

                remoteControl = value;
                OnPropertyChanged(nameof(RemoteControl));
            }
        }
    }
}
