/*
 * Drives a showcase of two cards, leftMfi and rightMfi, each with an error badge, from four bool
 * bindable properties. Each property's change callback casts the bindable to this control and
 * calls the matching Enable method. That method first aborts any running "anim" animation on its
 * target, then either hides the target at once or starts a new animation. The right card's
 * animation and its disable path also change leftMfi.Opacity, and they treat an opacity of zero as
 * meaning the left card is hidden.
 */
using System;
using Finetuner.Animations;
using Finetuner.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.ConnectivityOptions.MfiCover.ConfigurationWizard.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowcaseControl : ContentView
    {
        #region private constants
        /// <summary>
        /// One animation name is shared by all four targets; AbortAnimation and Commit pair up per
        /// owning view, so the targets never cancel each other.
        /// </summary>
        private const string animationHandle = "anim";
        private const int animationDuration = 2500;
        private const double translationX = 400;
        private const double translationY = 100;
        private const double rotation = 40;
        #endregion

        #region properties
        public static readonly BindableProperty IsLeftVisibleAnimatedProperty =
            BindableProperty.Create(nameof(IsLeftVisibleAnimated), typeof(bool), typeof(ShowcaseControl), defaultValue: false, propertyChanged: OnIsLeftVisibleAnimatedPropertyChanged);

        /// <summary>
        /// Xamarin.Forms calls this only when the value actually changes, so the default false
        /// never triggers a hide on startup.
        /// </summary>
        private static void OnIsLeftVisibleAnimatedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ShowcaseControl control = (ShowcaseControl)bindable;
            control.EnableLeftAnimation((bool)newvalue);
        }

        public bool IsLeftVisibleAnimated
        {
            get => (bool)GetValue(IsLeftVisibleAnimatedProperty);
            set => SetValue(IsLeftVisibleAnimatedProperty, value);
        }
        public static readonly BindableProperty IsLeftErrorVisibleProperty =
            BindableProperty.Create(nameof(IsLeftErrorVisible), typeof(bool), typeof(ShowcaseControl), defaultValue: false, propertyChanged: OnIsLeftErrorVisiblePropertyChanged);

        private static void OnIsLeftErrorVisiblePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ShowcaseControl control = (ShowcaseControl)bindable;
            control.EnableLeftErrorAnimation((bool)newvalue);
        }

        public bool IsLeftErrorVisible
        {
            get => (bool)GetValue(IsLeftErrorVisibleProperty);
            set => SetValue(IsLeftErrorVisibleProperty, value);
        }
        public static readonly BindableProperty IsRightVisibleAnimatedProperty =
            BindableProperty.Create(nameof(IsRightVisibleAnimated), typeof(bool), typeof(ShowcaseControl), defaultValue: false, propertyChanged: OnIsRightVisibleAnimatedPropertyChanged);

        private static void OnIsRightVisibleAnimatedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ShowcaseControl control = (ShowcaseControl)bindable;
            control.EnableRightAnimation((bool)newvalue);
        }

        public bool IsRightVisibleAnimated
        {
            get => (bool)GetValue(IsRightVisibleAnimatedProperty);
            set => SetValue(IsRightVisibleAnimatedProperty, value);
        }
        public static readonly BindableProperty IsRightErrorVisibleProperty =
            BindableProperty.Create(nameof(IsRightErrorVisible), typeof(bool), typeof(ShowcaseControl), defaultValue: false, propertyChanged: OnIsRightErrorVisiblePropertyChanged);

        private static void OnIsRightErrorVisiblePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            ShowcaseControl control = (ShowcaseControl)bindable;
            control.EnableRightErrorAnimation((bool)newvalue);
        }

        public bool IsRightErrorVisible
        {
            get => (bool)GetValue(IsRightErrorVisibleProperty);
            set => SetValue(IsRightErrorVisibleProperty, value);
        }
        #endregion

        /// <summary>
        /// Each mapper is built from 0 and 1, matching the animation's 0 to 1 range, plus the
        /// offset constant and 0, and is evaluated every frame with the eased value.
        /// </summary>
        private readonly LinearMapper translationXMapper = new LinearMapper(0, 1, translationX, 0);
        private readonly LinearMapper translationYMapper = new LinearMapper(0, 1, translationY, 0);
        private readonly LinearMapper rotationMapper = new LinearMapper(0, 1, rotation, 0);
        private readonly LinearMapper opacityMapper = new LinearMapper(0, 1, 1, 0.5);

        public ShowcaseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Aborting first means a rapid true, false, true restarts the fly-in from the beginning
        /// rather than stacking two animations on one view.
        /// </summary>
        private void EnableLeftAnimation(bool enable)
        {
            leftMfi.AbortAnimation(animationHandle);
            if (!enable)
            {
                // Zero opacity is also the flag EnableRightAnimation reads to decide whether the
                // left card is shown.
                leftMfi.Opacity = 0;
                return;
            }

            leftAnimation = new Animation(
                value =>
                {
                    leftMfi.Opacity = value;
                    // Under right-to-left layout the horizontal sign flips, so the left card
                    // mirrors its motion; the vertical and rotation signs stay negative either
                    // way.
                    leftMfi.TranslationX = AppFlowDirection.IsRtl ? translationXMapper.Map(value) : -translationXMapper.Map(value);
                    leftMfi.TranslationY = -translationYMapper.Map(value);
                    leftMfi.Rotation = -rotationMapper.Map(value);
                }, 0, 1, Easing.CubicOut
            );
            // The callback runs every 16 ms, about 60 frames per second, for 2500 ms with CubicOut
            // easing, so most of the motion happens early.
            leftAnimation.Commit(leftMfi, animationHandle, 16, animationDuration);
        }

        private void EnableRightAnimation(bool enable)
        {
            rightMfi.AbortAnimation(animationHandle);
            if (!enable)
            {
                // The right animation dims a visible left card through opacityMapper, so hiding
                // the right card puts a shown left card back at full opacity and leaves a hidden
                // one at 0.
                if (leftMfi.Opacity != 0)
                    leftMfi.Opacity = 1;
                rightMfi.Opacity = 0;
                return;
            }

            rightAnimation = new Animation(
                value =>
                {
                    rightMfi.Opacity = value;
                    // Positive signs here against negative ones on the left card make the two
                    // cards move mirror-wise in X, Y and rotation.
                    rightMfi.TranslationX = AppFlowDirection.IsRtl ? -translationXMapper.Map(value) : translationXMapper.Map(value);
                    rightMfi.TranslationY = translationYMapper.Map(value);
                    rightMfi.Rotation = rotationMapper.Map(value);

                    // The check is repeated every frame, so a left card hidden mid-animation stays
                    // at 0 instead of being dimmed back into view.
                    if (leftMfi.Opacity != 0)
                        leftMfi.Opacity = opacityMapper.Map(value);
                }, 0, 1, Easing.CubicOut
            );
            rightAnimation.Commit(rightMfi, animationHandle, 16, animationDuration);
        }

        private void EnableLeftErrorAnimation(bool enable)
        {
            leftError.AbortAnimation(animationHandle);
            if (!enable)
            {
                leftError.IsVisible = false;
                return;
            }
            // IsVisible is set before the shake starts so the badge is on screen while it moves.
            leftError.IsVisible = true;

            leftErrorAnimation = new Animation(
                value => { leftError.TranslationX = 5 * Math.Sin(10 * value); }
                , 0, 1, Easing.CubicOut
            );
            leftErrorAnimation.Commit(leftError, animationHandle, 16, 250);
        }

        private void EnableRightErrorAnimation(bool enable)
        {
            rightError.AbortAnimation(animationHandle);
            if (!enable)
            {
                rightError.IsVisible = false;
                return;
            }
            rightError.IsVisible = true;

            rightErrorAnimation = new Animation(
                value => { rightError.TranslationX = -5 * Math.Sin(10 * value); }
                , 0, 1, Easing.CubicOut
            );
            rightErrorAnimation.Commit(rightError, animationHandle, 16, 250);
        }

        /// <summary>
        /// Each new animation is stored here, and every Enable call replaces it with a new
        /// instance.
        /// </summary>
        private Animation leftAnimation;
        private Animation rightAnimation;

        private Animation leftErrorAnimation;
        private Animation rightErrorAnimation;
    }
}
