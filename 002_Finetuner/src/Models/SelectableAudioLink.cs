/*
 * Adds a selection flag to AudioLink that raises PropertyChanged on every set, even when the value
 * is unchanged.
 */
namespace Finetuner.Models
{
    public class SelectableAudioLink : AudioLink
    {
        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}
