/*
 * Wraps a MedicalDevice for a selection list, adding an observable IsSelected flag, the related
 * audio link Id and a display name for the owner. The name is computed when Owner is assigned,
 * using the demo user name in demo mode.
 */
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;
using Welsarex.Asgard.Backend.Models.Common;
using Finetuner.Services.Navigation;
using Finetuner.Services.DataStorage;
using Finetuner.Abstractions;
using Finetuner.Exceptions;
using Finetuner.Services.Hardware.Demo;
using Finetuner.Views.Wizard;

namespace Finetuner.ViewModels.Wizard
{
    public class SelectableMedicalDevice : BaseDataObject
    {
        private FinetunerUser owner;
        private bool isSelected;

        public SelectableMedicalDevice(MedicalDevice md, string audiolinkId)
        {
            this.Processor = md;
            // The two values are joined without a separator: commercial name "X" and serial "123"
            // give "X123".
            this.ProcessorDescription = md.CommercialName + md.SerialNumber;
            this.AudioLinkId = audiolinkId;
        }

        public MedicalDevice Processor { get; set; }

        public string AudioLinkId { get; set; }

        /// <summary>
        /// Assigning null is ignored and keeps the previous owner and name.
        /// </summary>
        public FinetunerUser Owner
        {
            get => owner;
            set
            {
                if (value != null)
                {
                    owner = value;

                    if (Settings.IsDemoMode)
                    {
                        this.OwnerFirstnameAndLastname = AppResource.General_DemoUserName_txt;
                    }
                    else
                    {
                        // The last name is added with a space only when present, so first name "A"
                        // with an empty last name gives "A".
                        this.OwnerFirstnameAndLastname = owner?.FirstName;
                        if (!string.IsNullOrEmpty(owner?.LastName))
                            this.OwnerFirstnameAndLastname += " " + owner.LastName;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputed only when Owner is set; a later change of demo mode does not update it.
        /// </summary>
        public string OwnerFirstnameAndLastname { get; set; }

        public bool IsSelected
        {
            get => isSelected;
            set => SetObservableProperty(ref isSelected, value);
        }

        public string ProcessorDescription { get; set; }
    }
}
