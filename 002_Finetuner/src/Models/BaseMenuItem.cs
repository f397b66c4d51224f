/*
 * A navigation menu entry for Xamarin.Forms bindings: title, description, icon, target page type
 * and parameters, plus a tint colour derived from them. The constructor subscribes the item to its
 * own PropertyChanged, so each change to Icon or IsSelected also announces IconTintColor, which
 * has no setter of its own.
 */
using Xamarin.Forms;

namespace Finetuner.Models
{
    public class BaseMenuItem : BaseDataObject
    {
        private string title;

        public string Title
        {
            get => title;
            set => SetObservableProperty(ref title, value, nameof(Title));
        }

        private string description;

        public string Description
        {
            get => description;
            set => SetObservableProperty(ref description, value, nameof(Description));
        }

        private string icon;

        public string Icon
        {
            get => icon;
            set
            {
                var newIcon = value;

                // The value must be non-null, since Equals is called on it. The exact default
                // picture name that FinetunerUser starts with is swapped for its menu variant,
                // which IconTintColor then treats as tintable.
                if (newIcon.Equals("iconUser.png"))
                    newIcon = "iconUserMenu.png";

                SetObservableProperty(ref icon, newIcon, nameof(Icon));
            }
        }

        public System.Type TargetPageType { get; set; }

        public object Parameters { get; set; }

        private bool isSelected = false;

        public bool IsSelected
        {
            get => isSelected;
            set => SetObservableProperty(ref isSelected, value, nameof(IsSelected));
        }

        public bool OnModalStack { get; set; }
        public System.Action PreAction { get; set; }

        public BaseMenuItem()
        {
            PropertyChanged += OnPropertyChanged;
        }

        public Color IconTintColor
        {
            get
            {
                // A user-page item whose icon is not the menu variant gets Transparent before
                // selection is checked. Otherwise the TintActiveColor or TintInactiveColor
                // resource is read. Each key must exist and hold a Color, or the lookup or cast
                // fails.
                if (TargetPageType == typeof(Views.UserPage) && Icon != "iconUserMenu.png")
                    return Color.Transparent;
                else if (IsSelected)
                {
                    return (Color)Application.Current.Resources["TintActiveColor"];
                }
                else
                {
                    return (Color)Application.Current.Resources["TintInactiveColor"];
                }
            }
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Icon) || e.PropertyName == nameof(IsSelected))
                OnPropertyChanged(nameof(IconTintColor));
        }
    }
}
