/*
 * Holds the bindable state of one processor-logging entry for a fixed left or right side. Stored
 * values are set through SetField. IsMainContentVisible and IsErrorVisible are computed on read
 * from HasData or HasError together with IsSelected. The setters that feed these two flags call
 * OnPropertyChanged for them. Assigning Data, ErrorMessage or ErrorTitle also sets HasData or
 * HasError from whether the value is null. Reset returns the entry to an unselected, unavailable
 * state with no data and no error.
 */
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using System;

namespace Finetuner.ViewModels.Statistics
{
    public class ProcessorLoggingEntryViewModel : BaseModel
    {
        /// <summary>
        /// Starts as a new instance while hasData starts false, so IsMainContentVisible stays false
        /// until Data is assigned.
        /// </summary>
        private ProcessorLoggingData data = new ProcessorLoggingData();

        private bool isAvailable;

        private bool isSelected;

        private ProcessorType type;

        private bool hasData;

        /// <summary>
        /// Logging starts enabled; the other flags start false.
        /// </summary>
        private bool isDataLoggingEnabled = true;

        private bool hasError;

        private string errorMessage;

        private string errorTitle;

        public ProcessorLoggingEntryViewModel(Side side)
        {
            // Only Left and Right pass; any other Side value throws, so Side is always one of
            // these two.
            if (side != Side.Left && side != Side.Right)
            {
                throw new ArgumentOutOfRangeException("side", "Side should be either left or right.");
            }
            Side = side;
        }

        public Side Side { get; }

        public bool IsAvailable
        {
            get => isAvailable;
            set => SetField(ref isAvailable, value, nameof(IsAvailable));
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                SetField(ref isSelected, value, nameof(IsSelected));
                // Both computed flags depend on IsSelected, so both are notified after the field
                // changes.
                OnPropertyChanged(nameof(IsMainContentVisible));
                OnPropertyChanged(nameof(IsErrorVisible));
            }
        }

        public ProcessorType ProcessorType
        {
            get => type;
            set => SetField(ref type, value, nameof(ProcessorType));
        }

        public bool HasData
        {
            get => hasData;
            set
            {
                SetField(ref hasData, value, nameof(HasData));
                OnPropertyChanged(nameof(IsMainContentVisible));
            }
        }

        public bool IsMainContentVisible
        {
            // Example: HasData true and IsSelected false gives false.
            get { return HasData && IsSelected; }
        }

        public bool IsErrorVisible
        {
            get { return HasError && IsSelected; }
        }

        public ProcessorLoggingData Data
        {
            get => data;
            set
            {
                // A null value marks the entry as having no data.
                HasData = value != null;
                SetField(ref data, value, nameof(Data));
            }
        }

        public bool HasError
        {
            get => hasError;
            set
            {
                SetField(ref hasError, value, nameof(HasError));
                OnPropertyChanged(nameof(IsErrorVisible));
            }
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                // HasError follows only the value being set, so the last assignment wins: a null
                // ErrorTitle after a non-null ErrorMessage makes HasError false.
                HasError = value != null;
                SetField(ref errorMessage, value, nameof(ErrorMessage));
            }
        }

        public string ErrorTitle
        {
            get => errorTitle;
            set
            {
                HasError = value != null;
                SetField(ref errorTitle, value, nameof(ErrorTitle));
            }
        }

        public bool IsDataLoggingEnabled
        {
            get => isDataLoggingEnabled;
            set => SetField(ref isDataLoggingEnabled, value, nameof(IsDataLoggingEnabled));
        }

        public void Reset()
        {
            // ErrorTitle is cleared last, which leaves HasError false.
            IsSelected = false;
            IsAvailable = false;
            Data = null;
            ErrorMessage = null;
            ErrorTitle = null;
        }
    }
}
