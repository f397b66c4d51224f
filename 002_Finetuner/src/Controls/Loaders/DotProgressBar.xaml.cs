/*
 * Shows a progress value as a row of dot labels whose text colors fill from left to right. Setting
 * Progress animates from the last drawn value to the new one over 120 ms, and each animation frame
 * recolors every label.
 */
using System.Linq;
using Finetuner.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Loaders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DotProgressBar : ContentView
    {
        private const string animationIdentifier = "labelAnimation";

        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(
            nameof(Progress),
            typeof(double),
            typeof(DotProgressBar),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnProgressPropertyChanged);

        private Label[] labels;
        /// <summary>
        /// Holds the value drawn by the latest frame, so an interrupted animation restarts from
        /// where the dots currently look.
        /// </summary>
        private double lastProgress;
        private Color activeColor;
        private Color inactiveColor;
        private Animation animation;

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        private static void OnProgressPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (DotProgressBar)bindable;
            control.StartAnimation((double)newValue);
        }

        public DotProgressBar()
        {
            InitializeComponent();
            activeColor = (Color)Application.Current.Resources["RedButtonColor"];
            inactiveColor = (Color)Application.Current.Resources["LightGrayColor"];
            // Every child of GridWithLabels must be a Label or Cast throws; child order sets the
            // fill order.
            labels = GridWithLabels.Children.Cast<Label>().ToArray();
        }

        private void StartAnimation(double progress)
        {
            // Stops the running animation before a new one is committed under the same name.
            if (animation != null) this.AbortAnimation(animationIdentifier);
            animation = new Animation(SetProgress, lastProgress, progress);
            animation.Commit(this, animationIdentifier, length: 120);
        }

        private void SetProgress(double progress)
        {
            lastProgress = progress;
            // With 5 labels and progress 0.5, this is 2.5: two labels go fully active, the third
            // blends at 0.5, and the rest get weight 0.
            var lightenProgress = progress * labels.Length;
            foreach (var label in labels)
            {
                if (lightenProgress >= 1)
                {
                    lightenProgress--;
                    label.TextColor = activeColor;
                }
                else
                {
                    label.TextColor = ColorExtensions.LinearRgbInterpolation(inactiveColor, activeColor, lightenProgress);
                    lightenProgress = 0;
                }
            }
        }
    }
}
