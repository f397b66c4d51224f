/*
 * Animates a progress bar. Each change of Progress starts an eased animation from the value
 * currently shown to the new one. Every frame of that animation writes the value, times 100, to
 * the Percentage of roundedBoxPercentageWidth. Changing AnimationDuration restarts the animation
 * toward the last target using the new duration. The property callbacks and the frame callback
 * share currentProgress and targetProgress.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Loaders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressBarControl : ContentView
    {
        /// <summary>
        /// Progress is a fraction: 0.5 appears as 50 percent, because the frame callback multiplies
        /// it by 100.
        /// </summary>
        public static readonly BindableProperty ProgressProperty =
            BindableProperty.Create("Progress", typeof(double), typeof(ProgressBarControl), 0.0,
                propertyChanged: OnProgressPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public static readonly BindableProperty AnimationDurationProperty =
            BindableProperty.Create("AnimationDuration", typeof(int), typeof(ProgressBarControl), 800 /* ms */,
                propertyChanged: OnAnimationDurationPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        public int AnimationDuration
        {
            get => (int)GetValue(AnimationDurationProperty);
            set => SetValue(AnimationDurationProperty, value);
        }

        private Animation progressAnimation;
        private const string progressAnimationHandle = "progressBar";
        private const int fps = 20; // Frames Per Second

        // We use a lock to make thread safe program. 
        private readonly object internalLock = new object();
        /// <summary>
        /// This is updated on every frame, so a new animation starts where the bar is now instead
        /// of jumping.
        /// </summary>
        private double currentProgress = 0.0;
        /// <summary>
        /// This is kept so that a change of duration can aim again at the same value.
        /// </summary>
        private double targetProgress = 0.0;

        public ProgressBarControl()
        {
            InitializeComponent();
        }

        static void OnProgressPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var me = (ProgressBarControl)bindable;
            me.SetProgressTo((double)newValue);
        }

        static void OnAnimationDurationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var me = (ProgressBarControl)bindable;
            me.SetProgressTo(me.targetProgress);
        }

        void SetProgressTo(double value)
        {
            lock (internalLock)
            {
                // Abort current animation if not aborted
                this.AbortAnimation(progressAnimationHandle);
                progressAnimation = new Animation(OnAnimationCallback, currentProgress, value);
                targetProgress = value;
                // The frame rate and the length both come from AnimationDuration; with the default
                // of 800 ms the rate is 40 ms between frames.
                progressAnimation.Commit(roundedBoxPercentageWidth, progressAnimationHandle, GetRate(AnimationDuration, fps), (uint)AnimationDuration, Easing.CubicInOut);
            }
        }

        // To set animation rate according to durarion.
        uint GetRate(int duration, int fps)
        {
            // The integer cast truncates: for example 810 / 20 gives 40.5, which becomes 40.
            return (uint)((double)duration / fps);
        }

        void OnAnimationCallback(double value)
        {
            currentProgress = value;
            roundedBoxPercentageWidth.Percentage = value * 100;
        }
    }
}
