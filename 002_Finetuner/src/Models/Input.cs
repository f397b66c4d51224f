/*
 * Bindable input source of a processor, such as microphone, telecoil or their mix, with a
 * selection flag for the UI. Label and Icon are not stored but looked up by Type in two static
 * tables.
 */
using Finetuner.Resource;
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System.Collections;
using System.Collections.Generic;

namespace Finetuner.Models
{
    public class Input : BaseDataObject, ICloneable<Input>
    {
        private bool isSelected = false;

        public bool IsSelected
        {
            get => isSelected;
            set => this.SetObservableProperty(ref isSelected, value);
        }

        // Force to use this enum will show a compile error in the future if the processor core lib is updated without notice.
        public ProcessorInputSelection Type { get; set; }

        public string Label
        {
            get
            {
                // A Type missing from the table throws KeyNotFoundException, so any new
                // ProcessorInputSelection member needs entries in both tables.
                return typeToLabel[Type];
            }
        }

        public string Icon
        {
            get
            {
                return typeToIcon[Type];
            }
        }

        public Input Clone(CloneType cloneType)
        {
            // cloneType is ignored; MemberwiseClone makes a shallow copy that includes the current
            // IsSelected state.
            return (Input)MemberwiseClone();
        }

        /// <summary>
        /// Resource texts are read once, when the type is first initialized, so a later language
        /// change does not reach these labels.
        /// </summary>
        private static readonly IDictionary<ProcessorInputSelection, string> typeToLabel = new Dictionary<ProcessorInputSelection, string>()
        {
            { ProcessorInputSelection.Microphone, AppResource.RemoteControlPage_Microphone_txt },
            { ProcessorInputSelection.Telecoil, AppResource.RemoteControlPage_Telecoil_txt },
            { ProcessorInputSelection.Mtmix, AppResource.RemoteControlPage_MTMix_txt }
        };

        private static readonly IDictionary<ProcessorInputSelection, string> typeToIcon = new Dictionary<ProcessorInputSelection, string>()
        {
            { ProcessorInputSelection.Microphone, "microphone.png" },
            { ProcessorInputSelection.Telecoil, "telecoil.png" },
            { ProcessorInputSelection.Mtmix, "mtmix.png" }
        };
    }
}
