/*
 * Selectable program entry of a medical device, identified by Number, with an observable label and
 * selection flag.
 */
using Welsarex.Core;

namespace Finetuner.Models
{
    public class Program : BaseDataObject, ICloneable<Program>
    {
        /// <summary>
        /// Unique Program Number.
        /// </summary>
        public int Number { get; set; }

        private string label;

        public string Label
        {
            get => label;
            set => SetObservableProperty(ref label, value, nameof(Label));
        }

        private bool isSelected = false;

        public bool IsSelected
        {
            get => isSelected;
            set => SetObservableProperty(ref isSelected, value, nameof(IsSelected));
        }

        #region Implementation of ICloneable<Program>

        public Program Clone(CloneType cloneType)
        {
            // cloneType is ignored. MemberwiseClone copies Number, Label and IsSelected, which are
            // a value type, an immutable string and a bool, so the copy MedicalDevice receives
            // changes independently.
            return (Program)MemberwiseClone();
        }

        #endregion
    }
}
