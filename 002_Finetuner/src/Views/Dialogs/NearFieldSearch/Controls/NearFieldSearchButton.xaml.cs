/*
 * Wraps an inner Button in a reusable view that exposes a two-way bindable IsActive flag, a click
 * command and a command parameter. Changing IsActive moves an animation state machine between
 * "Active" and "Inactive", which sets the button's text colour, and also enables or disables the
 * inner button. Clicks are forwarded to ClickedCommand. The state machine is created in the
 * constructor, so the property-changed handler depends on that setup having run first.
 */
using System;
using System.Windows.Input;
using Finetuner.Animations;
using Finetuner.Controls.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Dialogs.NearFieldSearch.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearFieldSearchButton : ContentView
    {
        IAnimationStateMachine activityStateMachine;

        public static readonly BindableProperty IsActiveProperty = BindableProperty.Create(nameof(IsActive), typeof(bool), typeof(NearFieldSearchButton), true,
            propertyChanged: OnIsActivePropertyChanged,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// This runs only when IsActive actually changes value. It uses the new value both to pick
        /// the state name and to set IsEnabled, so the colour and whether the button can be clicked
        /// always change together.
        /// </summary>
        static void OnIsActivePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var button = (NearFieldSearchButton)bindable;
            
            button.activityStateMachine.ChangeState((bool)newvalue ? "Active" : "Inactive");
            button.Button.IsEnabled = (bool)newvalue;
        }

        public bool IsActive 
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public static readonly BindableProperty ClickedCommandProperty =
            BindableProperty.Create(nameof(ClickedCommand), typeof(ICommand), typeof(NearFieldSearchButton), null, BindingMode.TwoWay);

        public ICommand ClickedCommand
        {
            get => (ICommand)GetValue(ClickedCommandProperty);
            set => SetValue(ClickedCommandProperty, value);
        }

        public static BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(NearFieldSearchButton), null, BindingMode.TwoWay);
        
        public object CommandParameter {
            get => GetValue(CommandParameterProperty); 
            set => SetValue(CommandParameterProperty, value);
        }

        public NearFieldSearchButton()
        {
            InitializeComponent();

            SetupActivityStateMachine();
            
            Button.Clicked += OnClicked;
        }

        /// <summary>
        /// The click is ignored when no command is bound or when CanExecute returns false. Both
        /// checks and Execute receive the current CommandParameter.
        /// </summary>
        void OnClicked(object sender, EventArgs e)
        {
            if (ClickedCommand == null) return;
            if (!ClickedCommand.CanExecute(CommandParameter)) return;

            ClickedCommand.Execute(CommandParameter);
        }

        /// <summary>
        /// These state names must match the strings used in OnIsActivePropertyChanged, or
        /// ChangeState will not find the handlers registered here.
        /// </summary>
        void SetupActivityStateMachine()
        {
            activityStateMachine = new AnimationStateMachine(this, "Activity");
            activityStateMachine.AddState("Active", OnActiveState);
            activityStateMachine.AddState("Inactive", OnInactiveState);
        }

        void OnInactiveState()
        {
            // The casts assume these application resources hold Color values.
            Button.TextColor = (Color)Application.Current.Resources["LightGrayColor"];
        }

        void OnActiveState()
        {
            Button.TextColor = (Color)Application.Current.Resources["RedButtonColor"];
        }
    }
}
