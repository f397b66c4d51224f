/*
 * Provides the code-behind of a XAML button that executes a bindable command on click and shows
 * press feedback by changing the inner button's background. Pressed, Released and Cancelled events
 * drive an AnimationStateMachine with the two states "Released" and "Pressed". A press enters
 * "Pressed" through a 100 ms animation that does nothing, so the pressed background appears only
 * after that delay. A release fades the background over FeedbackAnimationDuration. A cancel
 * switches straight to "Released" without animation.
 */
using System;
using Finetuner.Animations;
using Finetuner.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Buttons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransparentButton
    {
        /// <summary>
        /// This is the length of the empty press animation, which delays the pressed background. A
        /// release within this time aborts the animation, so the pressed state's action never runs.
        /// </summary>
        private const int longPressDelayMs = 100;

        public static readonly BindableProperty FeedbackColorProperty =
            BindableProperty.Create(
                "FeedbackColor",
                typeof(Color),
                typeof(TransparentButton),
                Color.FromHex("#000000")
            );

        /// <summary>
        /// No change handler is registered, so a new color shows only on the next state update or
        /// animation frame.
        /// </summary>
        public Color FeedbackColor
        {
            get => (Color) GetValue(FeedbackColorProperty);
            set => SetValue(FeedbackColorProperty, value);
        }

        public static readonly BindableProperty FeedbackAnimationDurationProperty =
            BindableProperty.Create(
                "FeedbackAnimationDuration",
                typeof(int),
                typeof(TransparentButton),
                300,
                propertyChanged: OnFeedbackAnimationDurationPropertyChanged
            );

        /// <summary>
        /// Rebuilds both transition animations so the new duration applies. SetAnimation replaces
        /// the existing entries rather than adding more.
        /// </summary>
        private static void OnFeedbackAnimationDurationPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            TransparentButton transparentButton = (TransparentButton) bindable;
            transparentButton.UpdateFeedbackStateMachine();
        }

        public int FeedbackAnimationDuration
        {
            get => (int) GetValue(FeedbackAnimationDurationProperty);
            set => SetValue(FeedbackAnimationDurationProperty, value);
        }

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(
                "CornerRadius",
                typeof(int),
                typeof(TransparentButton),
                5,
                propertyChanged: OnCornerRadiusPropertyChanged
            );

        private static void OnCornerRadiusPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            TransparentButton transparentButton = (TransparentButton) bindable;
            transparentButton.button.CornerRadius = ((int) newvalue);
        }

        public int CornerRadius
        {
            get => (int) GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create(
                "ClickedCommand",
                typeof(System.Windows.Input.ICommand),
                typeof(TransparentButton),
                null
            );

        public System.Windows.Input.ICommand ClickedCommand
        {
            get => (System.Windows.Input.ICommand) GetValue(ClickedCommandProperty);
            set => SetValue(ClickedCommandProperty, value);
        }

        public TransparentButton()
        {
            InitializeComponent();
            // A bindable property's changed handler does not run for its default value, so the
            // default radius of 5 is copied here by hand.
            button.CornerRadius = CornerRadius;
            // Sets up the feedback state machine. "Released" is added first, so it becomes the
            // current state and its look is applied immediately.
            SetupFeedbackStateMachine();
            button.Clicked += OnButtonClicked;
            button.Pressed += OnButtonPressed;
            button.Released += OnButtonReleased;
            button.Cancelled += OnButtonCancelled;
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            ExecuteCommand(ClickedCommand);
        }

        private void OnButtonPressed(object sender, EventArgs e)
        {
            feedbackStateMachine.ChangeState("Pressed");
        }

        private void OnButtonReleased(object sender, EventArgs e)
        {
            feedbackStateMachine.ChangeState("Released");
        }

        /// <summary>
        /// Skipping the animation drops the pressed look at once, with no fade.
        /// </summary>
        private void OnButtonCancelled(object sender, EventArgs e)
        {
            feedbackStateMachine.ChangeState("Released", true);
        }

        /// <summary>
        /// Does nothing when no command is bound or CanExecute returns false. The parameter is
        /// always null here.
        /// </summary>
        private void ExecuteCommand(System.Windows.Input.ICommand command, object parameter = null)
        {
            if (command == null) return;
            if (!command.CanExecute(parameter)) return;

            command.Execute(parameter);
        }

        #region FeedbackStateMachine

        /// <summary>
        /// The animation handle "Feedback" is shared by both transitions, so starting one aborts
        /// the other.
        /// </summary>
        private IAnimationStateMachine feedbackStateMachine;

        private void SetupFeedbackStateMachine()
        {
            feedbackStateMachine = new AnimationStateMachine(this, "Feedback");
            feedbackStateMachine.AddState("Released", OnReleasedStateChanged);
            feedbackStateMachine.AddState("Pressed", OnPressedStateChanged);

            UpdateFeedbackStateMachine();
        }

        private void UpdateFeedbackStateMachine()
        {
            // Release.
            Animation releaseAnimation = new Animation(
                OnPressedToReleasedAnimationHandler,
                0.1,
                0,
                Easing.CubicOut);
            // The release animation feeds values from 0.1 down to 0, easing CubicOut, matching the
            // 0.1 and 0 that the pressed and released states pass to SetAlpha.
            feedbackStateMachine.SetAnimation("Pressed", "Released", releaseAnimation, FeedbackAnimationDuration);

            // Press animation.
            Animation pressAnimation = new Animation(_ => { }, 0, 1);
            // The empty callback makes this animation a pure delay. The "Pressed" action runs only
            // when the delay completes.
            feedbackStateMachine.SetAnimation("Released", "Pressed", pressAnimation, longPressDelayMs);
        }

        private void OnReleasedStateChanged()
        {
            button.BackgroundColor = FeedbackColor.SetAlpha(0);
        }

        private void OnPressedStateChanged()
        {
            button.BackgroundColor = FeedbackColor.SetAlpha(0.1);
        }

        /// <summary>
        /// Called on every frame of the release animation, so it must stay cheap.
        /// </summary>
        private void OnPressedToReleasedAnimationHandler(double value)
        {
            button.BackgroundColor = FeedbackColor.SetAlpha(value);
        }

        #endregion
    }
}
