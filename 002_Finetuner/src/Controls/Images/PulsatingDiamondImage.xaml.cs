/*
 * Shows an image together with a border label that pulses by growing and fading, as a
 * Xamarin.Forms view. Setting ImageSource forwards the value to DiamondImage. Changing IsAnimated
 * starts or stops one pulse through SetAnimation and shows or hides BorderLabel0. Setting
 * ShouldAbortPulsatingAnimation to true stops the pulse and hides the label. Each animation frame
 * rescales the label and recolors it from PulsatingBordersColor.
 */
using System.IO;
using Finetuner.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Images
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PulsatingDiamondImage : ContentView
    {
        /// <summary>
        /// Last animation created by SetAnimation; it is never cleared, so once set, each later
        /// call aborts the named animation before possibly starting another.
        /// </summary>
        Animation firstBorderAnimation;

        /// <summary>
        /// Handle name used both to commit and to abort the pulse, so both sides must use this same
        /// constant.
        /// </summary>
        const string firstBorderAnimationIdentifier = "firstBorder";
        const double phase = 0.8;
        const int animationDuration = 1500;

        /// <summary>
        /// Added to the animation value, so the label scale runs from 1.35 at the start to 2.35 at
        /// the end.
        /// </summary>
        const double scalingOffset = 1.35;

        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        static void OnImageSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var controle = (PulsatingDiamondImage)bindable;
            // A string value is loaded as a file name with ImageSource.FromFile; any other value
            // is cast to ImageSource.
            controle.DiamondImage.Source = newValue is string ? ImageSource.FromFile((string)newValue) : (ImageSource)newValue;
        }

        public bool IsAnimated
        {
            get { return (bool)GetValue(IsAnimatedProperty); }
            set { SetValue(IsAnimatedProperty, value); }
        }

        static void OnIsAnimatedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var controle = (PulsatingDiamondImage)bindable;

            controle.SetAnimation((bool)newValue);

            // The label is visible only while IsAnimated is true, so hiding it with
            // ShouldAbortPulsatingAnimation lasts until IsAnimated changes.
            controle.BorderLabel0.IsVisible = (bool)newValue;
        }

        public bool ShouldAbortPulsatingAnimation
        {
            get { return (bool)GetValue(ShouldAbortPulsationgAnimationProperty); }
            set { SetValue(ShouldAbortPulsationgAnimationProperty, value); }
        }

        static void OnShouldAbortPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PulsatingDiamondImage controle = (PulsatingDiamondImage)bindable;
            // Only true acts here; setting false afterwards does not restart the pulse.
            if ((bool)newValue)
            {
                controle.AbortAnimation(firstBorderAnimationIdentifier);
                controle.BorderLabel0.IsVisible = false;
            }
        }

        public Color PulsatingBordersColor
        {
            get { return (Color)GetValue(PulsatingBordersColorProperty); }
            set { SetValue(PulsatingBordersColorProperty, value); }
        }

        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(PulsatingDiamondImage), null, propertyChanged: OnImageSourcePropertyChanged);

        public static readonly BindableProperty IsAnimatedProperty = BindableProperty.Create(nameof(IsAnimated), typeof(bool), typeof(PulsatingDiamondImage), null, propertyChanged: OnIsAnimatedPropertyChanged);

        public static readonly BindableProperty ShouldAbortPulsationgAnimationProperty = BindableProperty.Create(nameof(ShouldAbortPulsatingAnimation), typeof(bool), typeof(PulsatingDiamondImage), null, propertyChanged: OnShouldAbortPropertyChanged);

        /// <summary>
        /// The default is read from application resources when the type's statics initialize, so a
        /// "RedButtonColor" color resource must exist by then.
        /// </summary>
        public static readonly BindableProperty PulsatingBordersColorProperty = BindableProperty.Create(nameof(PulsatingBordersColor), typeof(Color), typeof(PulsatingDiamondImage), (Color)Application.Current.Resources["RedButtonColor"]);

        readonly object internalLock = new object();

        public PulsatingDiamondImage()
        {
            InitializeComponent();
        }

        void SetAnimation(bool value)
        {
            // The lock makes abort-then-commit a single step against other SetAnimation calls.
            lock (internalLock)
            {
                if (firstBorderAnimation != null)
                {
                    this.AbortAnimation(firstBorderAnimationIdentifier);
                }

                if (!value)
                {
                    return;
                }

                firstBorderAnimation = new Animation(FirstBorderAnimationCallback, 0f, 1.0f, Easing.CubicOut);

                // Commit without a repeat callback plays the pulse once, over 1500 ms, with
                // CubicOut easing on values 0 to 1.
                firstBorderAnimation.Commit(this, firstBorderAnimationIdentifier, length: animationDuration);
            }
        }

        void FirstBorderAnimationCallback(double value)
        {
            // At value 0.5 the label has scale 1.85 and alpha 0.5; at value 1 it reaches 2.35 and
            // is fully transparent.
            BorderLabel0.Scale = value + scalingOffset;
            BorderLabel0.TextColor = PulsatingBordersColor.SetAlpha(1d - value);
        }
    }
}
