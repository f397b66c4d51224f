/*
 * Base view models for rows in the device detail list. MedicalDeviceViewModel holds the busy
 * state, the status icon and the troubleshoot state, plus identity fields, and has no-op LoadAsync
 * and Unload hooks for subclasses to override. ProcessorDeviceViewModel adds a side, a battery
 * snapshot and a flag that decides whether a lost connection shows a troubleshoot message. The
 * default error mapper is built from the connection-lost title and message, and
 * Button3ExceptionErrorMapper extends it.
 */
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Utils;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels
{
    public static class MedicalDeviceExceptionErrorMapper
    {
        public static ExceptionErrorMapper Instance { get; } = ExceptionErrorMapperBuilder.New(AppResource.RemoteControl_CurrentDevice_ConnectionLost_title, AppResource.RemoteControl_CurrentDevice_ConnectionLost_error)
            .Build();
    }

    public class MedicalDeviceViewModel : BaseDataObject
    {
        private bool isBusy = false;
        public bool IsBusy
        {
            get => isBusy;
            protected set
            {
                // IsNotBusy is computed from isBusy and has no setter, so this explicit
                // notification is what keeps bindings to it current.
                SetObservableProperty(ref isBusy, value);
                OnPropertyChanged(nameof(IsNotBusy));
            }
        }

        public bool IsNotBusy
        {
            get => !isBusy;
        }

        private string statusIcon;
        public string StatusIcon
        {
            get => statusIcon;
            protected set => SetObservableProperty(ref statusIcon, value);
        }

        public string Descriptor { get; }
        public string Name { get; protected set; }
        public string CommercialName { get; protected set; }
        public string Icon { get; }

        private bool isTroubleshootVisible = false;
        public bool IsTroubleshootVisible
        {
            get => isTroubleshootVisible;
            // Unlike the other status properties, this setter is public.
            set => SetObservableProperty(ref isTroubleshootVisible, value);
        }

        private string troubleshootTitle;
        public string TroubleshootTitle
        {
            get => troubleshootTitle;
            protected set => SetObservableProperty(ref troubleshootTitle, value);
        }

        private string troubleshootSubtitle;
        public string TroubleshootSubtitle
        {
            get => troubleshootSubtitle;
            protected set => SetObservableProperty(ref troubleshootSubtitle, value);
        }

        /// <summary>
        /// A plain auto-property: setting it makes no SetObservableProperty call, so it raises no
        /// change notification itself.
        /// </summary>
        public bool IsReloadable { get; protected set; }

        public MedicalDeviceViewModel(string descriptor, string name, string commercialName, string icon)
        {
            Descriptor = descriptor;
            Name = name;
            CommercialName = commercialName;
            Icon = icon;
        }

        /// <summary>
        /// Completes at once and does nothing; Button3ViewModel overrides it to fetch the battery.
        /// </summary>
        public virtual Task LoadAsync(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Completes at once and does nothing.
        /// </summary>
        public virtual Task Unload(CancellationToken cancellationToken = default)
        {
            return Task.CompletedTask;
        }
    }

    public class ProcessorDeviceViewModel : MedicalDeviceViewModel
    {
        protected ProcessorSnapshot ProcessorSnapshot { get; }
        public Side Side { get; }
        /// <summary>
        /// Any side other than Left shows the right-side text.
        /// </summary>
        public string DisplaySide => this.Side == Side.Left ? AppResource.General_Side_Left_txt : AppResource.General_Side_Right_txt;


        public bool ShouldProcessorShowTroubleshootMessage { get; private set; }


        /// <summary>
        /// The troubleshoot flag defaults to true when it is omitted.
        /// </summary>
        public ProcessorDeviceViewModel(string descriptor, string name, string commercialName, string icon, Side side, ProcessorSnapshot processorSnapshot, bool shouldProcessorShowTroubleshootMessage = true) : base(descriptor, name, commercialName, icon)
        {
            this.Side = side;
            ProcessorSnapshot = processorSnapshot;
            ShouldProcessorShowTroubleshootMessage = shouldProcessorShowTroubleshootMessage;
        }
    }
}
