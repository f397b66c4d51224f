using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using System;

namespace Finetuner.ViewModels.Statistics.ExtractedViewsUIModels
{
    /// <summary>
    /// Display state for one processor's logging entry. The side is fixed at construction.
    /// </summary>
    public class ProcessorLoggingEntryViewModel : BaseModel
    {
        /**************************************
         * Construtor
         * ***********************************/

        public ProcessorLoggingEntryViewModel(Side side)
        {
            // Only left or right is accepted; any other side value throws.
            if (side != Side.Left && side != Side.Right) throw new ArgumentOutOfRangeException(nameof(side), "Side should be either left or right.");

            Side = side;
        }

        /**************************************
         * Properties
         * ***********************************/

        private bool isAvailable;
        private bool isSelected;
        private ProcessorType type;
        private bool hasData;
        private bool hasError;
        private string errorMessage;
        private string errorTitle;

        /// <summary>
        /// The side of this ProcessorLoggingEntryViewModel. Is predefined on creation, and cannot be changed afterwards.
        /// </summary>
        public Side Side { get; }

        /// <summary>
        /// Whether the processorLogging is available for being viewed. True while data can be loaded. Does only indicate the capabilities of the processor
        /// and its logging capabilities, not the selection state of this entry.
        /// </summary>
        public bool IsAvailable
        {
            get => isAvailable;
            set => SetField(ref isAvailable, value);
        }

        /// <summary>
        /// Whether this entry is selected. If 'true' indicates that the data should be displayed in the UI.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Both visibility flags depend on selection, so both are raised.
                SetField(ref isSelected, value);
                OnPropertyChanged(nameof(IsMainContentVisible));
                OnPropertyChanged(nameof(IsErrorVisible));
            }
        }

        public ProcessorType ProcessorType
        {
            get => type;
            set => SetField(ref type, value);
        }

        public bool HasData
        {
            get => hasData;
            set
            {
                SetField(ref hasData, value);
                OnPropertyChanged(nameof(IsMainContentVisible));
            }
        }

        /// <summary>
        /// Content and error visibility both require the entry to be selected.
        /// </summary>
        public bool IsMainContentVisible => HasData && IsSelected;

        public bool IsErrorVisible => HasError && IsSelected;

        private ProcessorLoggingData data = new ProcessorLoggingData();
        public ProcessorLoggingData Data
        {
            get => data;
            set
            {
                // Setting null clears HasData, so the main content hides.
                HasData = value !=  null;
                SetField(ref data, value);
            }
        }

        public bool HasError
        {
            get => hasError;
            set
            {
                SetField(ref hasError, value);
                OnPropertyChanged(nameof(IsErrorVisible));
            }
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                // Any non-null message, even an empty one, marks an error. Clearing only one of
                // message and title also clears HasError.
                HasError = value != null;
                SetField(ref errorMessage, value);
            }
        }

        public string ErrorTitle
        {
            get => errorTitle;
            set
            {
                HasError = value != null;
                SetField(ref errorTitle, value);
            }
        }

        /**************************
         * Public Methods
         * ************************/

        /// <summary>
        /// Resets the processor to an 'empty' state, e.g. setting available flag to false and clearing all data.
        /// </summary>
        public void Reset()
        {
            // Clearing the error text and title last sets HasError to false.
            IsSelected = false;
            IsAvailable = false;
            Data = null;
            ErrorMessage = null;
            ErrorTitle = null;
        }
    }
}
