/*
 * Bindable list item for a known processor, with title, description, icon and last-connection
 * time, each setter notifying through SetField. Two computed flags decide whether near-field
 * search can be offered, one by processor family and one by descriptor validity. Processor must be
 * set before either flag is read, or a NullReferenceException follows.
 */
using Finetuner.Helpers;
using Finetuner.Services.Hardware.NearFieldSearch;
using Welsarex.Core;
using Welsarex.Core.Data;
using System;

namespace Finetuner.Models
{
    public class SelectablePin : BaseModel
    {
        private string id;
        private string title;
        private string description;
        private string icon;
        private DateTime lastConnected;
        private MedicalDevice processor;

        public string Id
        {
            get => id;
            set => SetField(ref id, value);
        }

        public string Title
        {
            get => title;
            set => SetField(ref title, value);
        }

        public string Description
        {
            get => description;
            set => SetField(ref description, value);
        }

        public string Icon
        {
            get => icon;
            set => SetField(ref icon, value);
        }

        public DateTime LastConnected
        {
            get => lastConnected;
            set => SetField(ref lastConnected, value);
        }

        public bool IsNearFieldSearchSupportedByProcessorType
        {
            // Only Opus3 is excluded; every other family counts as supported.
            get => Processor.ProcessorType != ProcessorType.Opus3;
        }

        public bool IsNearFieldSearchSupportedByProcessorInterface
        {
            get
            {
                // Demo mode reports support without consulting any validator.
                if (Settings.IsDemoMode)
                {
                    return true;
                }

                // False when no validator service is found or the descriptor fails validation.
                return App.Services.FindService<INearFieldSearchProcessorDescriptorValidator>()?.IsValid(Processor.Descriptor) ?? false;
            }
        }

        public MedicalDevice Processor
        {
            get => processor;
            set => SetField(ref processor, value);
        }
    }
}
