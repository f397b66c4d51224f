/*
 * A Xamarin.Forms card that shows a caption and an optional number, runs a bound command when its
 * button is clicked, and animates two visual states. Button press, release and cancel drive a
 * feedback overlay through one animation state machine. Changes to Number drive a second machine
 * between an unselected look (white card, black caption, hidden number) and a selected look (red
 * card, white caption, visible number). Both machines are created in the constructor, and the
 * button and Number handlers rely on those fields.
 */
using System;
using System.Windows.Input;
using Finetuner.Animations;
using Finetuner.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteControlWidgetControl : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string),
            typeof(RemoteControlWidgetControl), null, BindingMode.TwoWay, propertyChanged: OnTextPropertyChanged);

        /// <summary>
        /// Runs on every Text change and copies the new caption into the label.
        /// </summary>
        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RemoteControlWidgetControl)bindable;
            var text = (string)newValue;
            control.label.Text = text;
            // The first caption also becomes the AutomationId, so cards with the same caption share an
            // id.
            if (control.AutomationId == null)
                control.AutomationId = text;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(int),
            typeof(RemoteControlWidgetControl), null, BindingMode.TwoWay, propertyChanged: OnNumberPropertyChanged);

        /// <summary>
        /// Picks the reaction from the old and new values: negative clears the number and
        /// unselects, old positive keeps the selection and fades hod in, anything else selects.
        /// Examples: 0→3 selects, 3→5 only fades, 5→-1 unselects, and 0 itself selects with the
        /// text "0".
        /// </summary>
        private static void OnNumberPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RemoteControlWidgetControl)bindable;

            if (newValue == null || (int)newValue < 0)
            {
                control.number.Text = "";
                control.selectionStateMachine.ChangeState("Unselected");
            }
            else if (oldValue is int previousNumber)
            {
                // The card is already selected here, so re-running the selection transition is
                // skipped and only the new number is shown.
                if (previousNumber > 0)
                {
                    control.number.Text = ((int)newValue).ToString();
                    control.number.AbortAnimation("SelectionStateMachine");

                    // hod goes from opacity 0 to 1 over 500 ms with CubicInOut easing, at the rate
                    // given by AnimationStateMachine.GetRate(500, 20).
                    var animation = new Animation(v => (control.hod).Opacity = v, 0, 1, Easing.CubicInOut);
                    animation.Commit(control.hod, "SelectionStateMachine", AnimationStateMachine.GetRate(500, 20), 500);
                }
                else
                {
                    control.number.Text = ((int)newValue).ToString();
                    control.selectionStateMachine.ChangeState("Selected");                
                }
            }
            else
            {
                control.number.Text = ((int)newValue).ToString();
                control.selectionStateMachine.ChangeState("Selected");
            }
        }

        public int Number
        {
            get => (int)GetValue(NumberProperty);
            set => SetValue(NumberProperty, value);
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command),
            typeof(ICommand), typeof(RemoteControlWidgetControl), default(ICommand), BindingMode.TwoWay);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object),
                typeof(RemoteControlWidgetControl), default(object), BindingMode.TwoWay);

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }


        /// <summary>
        /// Static initialisation can read feedbackStrength even though it is declared later,
        /// because it is a const.
        /// </summary>
        private static LinearMapper linearMapper = new LinearMapper(feedbackStrength, 1, 0, 1);

        private IAnimationStateMachine feedbackStateMachine;
        /// <summary>
        /// Peak opacity of the feedback overlay and the end value of the press animation.
        /// </summary>
        private const double feedbackStrength = 0.1;

        private IAnimationStateMachine selectionStateMachine;
        /// <summary>
        /// Also used as the caption colour in the selected state, so the caption contrasts with the
        /// red card.
        /// </summary>
        private Color unselectedColor = Color.White;
        private Color selectedColor = Color.FromHex("#F7403A");

        public RemoteControlWidgetControl()
        {
            InitializeComponent();

            SetupFeedbackStateMachine();
            SetupSelectionStateMachine();

            fixedButton.Clicked += OnClicked;
            fixedButton.Pressed += OnPressed;
            fixedButton.Released += OnReleased;
            fixedButton.Cancelled += OnCancelled;
        }

        #region MainButton

        /// <summary>
        /// Does nothing when no command is bound or CanExecute returns false for the current
        /// CommandParameter.
        /// </summary>
        private void OnClicked(object sender, EventArgs e)
        {
            if (Command == null)
                return;

            if (Command.CanExecute(CommandParameter) == false)
                return;

            Command.Execute(CommandParameter);
        }

        private void OnPressed(object sender, EventArgs e)
        {
            feedbackStateMachine.ChangeState("Feedback");
        }

        private void OnReleased(object sender, EventArgs e)
        {
            feedbackStateMachine.ChangeState("NoFeedback");
        }

        private void OnCancelled(object sender, EventArgs e)
        {
            // Unlike a normal release, a cancelled press passes true as the second argument of
            // ChangeState.
            feedbackStateMachine.ChangeState("NoFeedback", true);
        }

        #endregion


        #region FeedbackStateMachine

        /// <summary>
        /// Each direction takes 300 ms with CubicInOut easing. The state actions set the final
        /// overlay opacity: 0 for NoFeedback and feedbackStrength for Feedback.
        /// </summary>
        private void SetupFeedbackStateMachine()
        {
            feedbackStateMachine = new AnimationStateMachine(this, "FeedbackAnimationStateMachine");
            feedbackStateMachine.AddState("NoFeedback", () => feedback.Opacity = 0);
            feedbackStateMachine.AddState("Feedback", () => feedback.Opacity = feedbackStrength);
            feedbackStateMachine.SetAnimation("NoFeedback", "Feedback",
                new Animation(OnFeedbackAnim, 0, feedbackStrength, Easing.CubicInOut), 300);
            // The release animation sets the opacity directly from 0.1 down to 0 and does not use
            // linearMapper.
            feedbackStateMachine.SetAnimation("Feedback", "NoFeedback",
                new Animation(v => feedback.Opacity = v, feedbackStrength, 0, Easing.CubicInOut), 300);
        }

        private void OnFeedbackAnim(double value)
        {
            // The press animation runs from 0 to feedbackStrength, so every tick below 0.1 leaves
            // the opacity as it is. Only values of at least 0.1 are passed through linearMapper.
            if (value < feedbackStrength)
                return;

            var mappedValue = linearMapper.Map(value);
            feedback.Opacity = mappedValue;
        }

        #endregion


        #region SelectionStateMachine

        /// <summary>
        /// Both transitions take 200 ms and share OnSelectedAnim, the reverse one running its value
        /// from 1 to 0. The state actions set the exact end look.
        /// </summary>
        private void SetupSelectionStateMachine()
        {
            selectionStateMachine = new AnimationStateMachine(this, "SelectionAnimationStateMachine");
            selectionStateMachine.AddState("Unselected", OnUnselected);
            selectionStateMachine.AddState("Selected", OnSelected);

            selectionStateMachine.SetAnimation("Unselected", "Selected",
                new Animation(OnSelectedAnim, 0, 1, Easing.CubicInOut), 200);

            selectionStateMachine.SetAnimation("Selected", "Unselected",
                new Animation(OnSelectedAnim, 1, 0, Easing.CubicInOut), 200);
        }

        private void OnUnselected()
        {
            frame.BackgroundColor = unselectedColor;

            label.TextColor = Color.Black;
            number.Opacity = 0;
        }

        private void OnSelected()
        {
            frame.BackgroundColor = selectedColor;
            label.TextColor = unselectedColor;
            number.Opacity = 1;
        }

        /// <summary>
        /// Value 0 gives the OnUnselected look and value 1 the OnSelected look. At 0.5 the number
        /// is half visible, and the card and caption colours are halfway along an HSL blend between
        /// their two end colours.
        /// </summary>
        private void OnSelectedAnim(double value)
        {
            frame.BackgroundColor = unselectedColor.LinearHslInterpolation(selectedColor, value);
            label.TextColor = Color.Black.LinearHslInterpolation(unselectedColor, value);
            number.Opacity = value;
        }

        #endregion
    }
}
