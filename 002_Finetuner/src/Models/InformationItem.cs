/*
 * Bindable notice with a title, description and importance level that starts at Priority.Low; each
 * setter goes through BaseModel's SetField, unlike the SetObservableProperty used by the other
 * models.
 */
using Welsarex.Core.Data;

namespace Finetuner.Models
{
    public class InformationItem : BaseModel
    {
        private string title;

        public string Title
        {
            get => title;
            set => SetField(ref title, value);
        }

        private string description;

        public string Description
        {
            get => description;
            set => SetField(ref description, value);
        }

        private Priority importanceLevel = Priority.Low;

        public Priority ImportanceLevel
        {
            get => importanceLevel;
            set => SetField(ref importanceLevel, value);
        }
    }
}
