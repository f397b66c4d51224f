/*
 * A card with a title label and two buttons, for picking a left or right side. Its bindable
 * properties push each new value straight onto the matching child control: title text, button
 * texts, button automation ids, and which button shows as selected. A button click sets Selection
 * to that side. The Selection callback then marks that button selected and clears the other. The
 * new side is also handed to SelectionChangedCommand, when one is bound and its CanExecute accepts
 * it.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Cards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideSelectionCard : ContentView
    {

        /// <summary>
        /// Selection defaults to None and uses a OneWay binding mode. Every change runs
        /// OnSelectionPropertyChanged, which is the only place the buttons' IsSelected flags are
        /// set.
        /// </summary>
        public static readonly BindableProperty SelectionProperty = BindableProperty.Create(
            nameof(Selection), typeof(SideSelection), typeof(SideSelectionCard), defaultBindingMode: BindingMode.OneWay, propertyChanged: OnSelectionPropertyChanged, defaultValue: SideSelection.None);

        static void OnSelectionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var card = (SideSelectionCard)bindable;
            // The new value maps to at most one selected button. For Left, the left button is
            // selected and the right is cleared. For None, or any value other than Left or Right,
            // both buttons are cleared.
            var selection = (SideSelection)newValue;
            card.leftButton.IsSelected = selection == SideSelection.Left;
            card.rightButton.IsSelected = selection == SideSelection.Right;
        }

        /// <summary>
        /// A bindable property that is triggered when the view is clicked. 
        /// Can operate in one of two modes.
        ///  - When it is set, clicking on this view will trigger the command and change the Selection accordingly
        ///  - When it is not set, clicking will automatically toggle the internal state of the view.
        /// </summary>
        public static readonly BindableProperty SelectionChangedCommandProperty =
            BindableProperty.Create(nameof(SelectionChangedCommandProperty), typeof(ICommand), typeof(SideSelectionCard));

        public SideSelection Selection
        {
            get => (SideSelection)GetValue(SelectionProperty);
            set => SetValue(SelectionProperty, value);
        }

        public ICommand SelectionChangedCommand
        {
            get => (ICommand)GetValue(SelectionChangedCommandProperty);
            set => SetValue(SelectionChangedCommandProperty, value);
        }

        static void OnTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var card = (SideSelectionCard)bindable;
            // The "as string" cast turns a null value or a non-string value into null text,
            // instead of throwing. The text, automation-id and title callbacks below all work the
            // same way.
            card.label.Text = newValue as string;
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SideSelectionCard),
                propertyChanged: OnTitlePropertyChanged);

        static void OnLeftTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var card = (SideSelectionCard)bindable;
            card.leftButton.Text = newValue as string;
        }

        public string LeftText
        {
            get => (string) GetValue(LeftTextProperty);
            set => SetValue(LeftTextProperty, value);
        }

        public static readonly BindableProperty LeftTextProperty =
            BindableProperty.Create(nameof(LeftText), typeof(string), typeof(SideSelectionCard),
                propertyChanged: OnLeftTextPropertyChanged);

        static void OnRightTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var card = (SideSelectionCard)bindable;
            card.rightButton.Text = newValue as string;
        }

        public string RightText
        {
            get => (string) GetValue(RightTextProperty);
            set => SetValue(RightTextProperty, value);
        }

        public static readonly BindableProperty RightTextProperty =
            BindableProperty.Create(nameof(RightText), typeof(string), typeof(SideSelectionCard),
                propertyChanged: OnRightTextPropertyChanged);

        public static readonly BindableProperty LeftAutomationIdProperty =
            BindableProperty.Create(nameof(LeftAutomationId), typeof(string), typeof(SideSelectionCard),
                propertyChanged: OnLeftAutomationIdPropertyChanged);

        static void OnLeftAutomationIdPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var card = (SideSelectionCard)bindable;
            card.leftButton.AutomationId = newValue as string;
        }

        public string LeftAutomationId
        {
            get => (string) GetValue(LeftAutomationIdProperty);
            set => SetValue(LeftAutomationIdProperty, value);
        }

        public static readonly BindableProperty RightAutomationIdProperty =
            BindableProperty.Create(nameof(RightAutomationId), typeof(string), typeof(SideSelectionCard),
                propertyChanged: OnRightAutomationIdPropertyChanged);

        static void OnRightAutomationIdPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var card = (SideSelectionCard)bindable;
            card.rightButton.AutomationId = newValue as string;
        }

        public string RightAutomationId
        {
            get => (string) GetValue(RightAutomationIdProperty);
            set => SetValue(RightAutomationIdProperty, value);
        }

        public SideSelectionCard()
        {
            InitializeComponent();

            // Each button gets one command for the card's lifetime. These commands are the only
            // route from a click to a change in Selection.
            leftButton.Command = new Command(OnLeftCommand);
            rightButton.Command = new Command(OnRightCommand);
        }

        /// <summary>
        /// A left-button click selects Left and then notifies the external command. Selection is
        /// assigned first, so the command receives the updated side.
        /// </summary>
        void OnLeftCommand(object obj)
        {
            // If Selection is already Left, assigning the same value again does not raise the
            // property-changed callback. The external command still runs after it.
            Selection = SideSelection.Left;
            ExecuteCommand(SelectionChangedCommand, Selection);
        }

        void OnRightCommand(object obj)
        {
            Selection = SideSelection.Right;
            ExecuteCommand(SelectionChangedCommand, Selection);
        }

        /// <summary>
        /// This runs after Selection has already been changed. A missing command, or a CanExecute
        /// result of false, only skips the notification. The visual selection is not undone.
        /// </summary>
        void ExecuteCommand(ICommand command, SideSelection selection)
        {
            if (command == null)
            {
                return;
            }

            // The same SideSelection value is passed to both CanExecute and Execute. A bound
            // command can therefore refuse or act on a specific side.
            if (command.CanExecute(selection))
            {
                command.Execute(selection);
            }
        }
    }
}
