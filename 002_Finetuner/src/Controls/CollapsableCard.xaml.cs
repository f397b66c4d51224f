/*
 * Builds a card with a header, an optional area and two content slots, only one of which is shown
 * at a time: the collapsed view or the expanded view. Each bindable property's change callback
 * copies its value into a named child element from the XAML, so views assigned from outside land
 * in the matching slot. Expanding and collapsing work through IsExpanded: its change callback
 * tells an animation state machine to move to the "Expanded" or "Collapsed" state. The state
 * machine then cross-fades the two slots and rotates the expander icon. Toggling also raises
 * Expanded or Collapsed and can scroll an attached ExtendedScrollview to bring the card into view.
 */
using Finetuner.Animations;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollapsableCard : ContentView
    {

        public static readonly BindableProperty HeaderViewProperty =
            BindableProperty.Create(nameof(HeaderView), typeof(View), typeof(CollapsableCard), null, propertyChanged: HeaderViewPropertyChanged);

        public View HeaderView
        {
            get { return (View)GetValue(HeaderViewProperty); }
            set { SetValue(HeaderViewProperty, value); }
        }

        private static void HeaderViewPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CollapsableCard crd = (CollapsableCard)bindable;
            // The header view is not stored anywhere else. headerControl simply hosts whatever
            // view is assigned, and a null value empties it.
            crd.headerControl.Content = (View)newValue;
        }

        /// <summary>
        /// The default "down.png" is only a stored value. The change callback runs on later
        /// assignments, not for the default itself.
        /// </summary>
        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(string), typeof(CollapsableCard), "down.png", propertyChanged: IconSourcePropertyChanged);

        public string IconSource
        {
            get { return (string)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        private static void IconSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CollapsableCard crd = (CollapsableCard)bindable;
            crd.expanderIcon.Source = (string)newValue;
        }

        public static readonly BindableProperty OptionalContentViewProperty =
            BindableProperty.Create(nameof(OptionalContentView), typeof(View), typeof(CollapsableCard), null, propertyChanged: OptionalContentPropertyChanged);
        public View OptionalContentView
        {
            get { return (View)GetValue(OptionalContentViewProperty); }
            set { SetValue(OptionalContentViewProperty, value); }
        }

        private static void OptionalContentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CollapsableCard crd = (CollapsableCard)bindable;
            crd.optionalContentControl.Content = (View)newValue;
        }

        public static readonly BindableProperty CollapsedContentViewProperty =
            BindableProperty.Create(nameof(CollapsedContentView), typeof(View), typeof(CollapsableCard), null, propertyChanged: CollapsedContentPropertyChanged);

        public View CollapsedContentView
        {
            get { return (View)GetValue(CollapsedContentViewProperty); }
            set { SetValue(CollapsedContentViewProperty, value); }
        }

        private static void CollapsedContentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CollapsableCard crd = (CollapsableCard)bindable;
            // The slot is cleared before the new view is added, so it holds at most one child and
            // a replaced view is removed instead of stacked.
            crd.collapsedContentControl.Children.Clear();
            crd.collapsedContentControl.Children.Add((View)newValue);
        }

        public static readonly BindableProperty ExpandedContentViewProperty =
            BindableProperty.Create(nameof(ExpandedContentView), typeof(View), typeof(CollapsableCard), null, propertyChanged: ExpandedContentPropertyChanged);

        public View ExpandedContentView
        {
            get { return (View)GetValue(ExpandedContentViewProperty); }
            set { SetValue(ExpandedContentViewProperty, value); }
        }

        private static void ExpandedContentPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CollapsableCard crd = (CollapsableCard)bindable;
            crd.expandedContentControl.Children.Clear();
            crd.expandedContentControl.Children.Add((View)newValue);
        }

        /// <summary>
        /// Each event starts with an empty handler that no outside code can remove, so Invoke in
        /// OnToggle needs no null check.
        /// </summary>
        public event EventHandler Collapsed = (a, b) => { };
        public event EventHandler Expanded = (a, b) => { };

        /// <summary>
        /// Two-way by default, so a toggle inside the card is written back to a bound view-model
        /// property.
        /// </summary>
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(CollapsableCard), false, propertyChanged: OnIsExpandedPropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        private static void OnIsExpandedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as CollapsableCard;

            // Guards against a non-card owner or a non-bool value, either of which would otherwise
            // fail the cast.
            if (control == null || !(newvalue is bool)) return;

            var isExpanded = (bool)newvalue;
            // The second argument is the negation of AreTransitionsAnimated. For example, with
            // AreTransitionsAnimated false, ChangeState receives true.
            control.animationStateMachine.ChangeState(isExpanded ? "Expanded" :
                                                                   "Collapsed",
                                                      !control.AreTransitionsAnimated);
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Defaults to true. When false, only the expander holder is hidden and Expand and OnToggle
        /// return early. Collapse and direct assignments to IsExpanded still change the state.
        /// </summary>
        public static readonly BindableProperty IsExpandableProperty =
            BindableProperty.Create(nameof(IsExpandable), typeof(bool), typeof(CollapsableCard), true, propertyChanged: OnIsExpandablePropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        private static void OnIsExpandablePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as CollapsableCard;

            if (control == null || !(newvalue is bool))
                return;

            var isExpandable = (bool)newvalue;
            control.expandHolder.IsVisible = isExpandable;
        }

        public bool IsExpandable
        {
            get { return (bool)GetValue(IsExpandableProperty); }
            set { SetValue(IsExpandableProperty, value); }
        }

        /// <summary>
        /// Has no change callback. It is read only when IsExpanded changes, so a new value affects
        /// the next transition only.
        /// </summary>
        public static readonly BindableProperty AreTransitionsAnimatedProperty =
            BindableProperty.Create(nameof(AreTransitionsAnimated), typeof(bool), typeof(CollapsableCard), true);

        public bool AreTransitionsAnimated
        {
            get { return (bool)GetValue(AreTransitionsAnimatedProperty); }
            set { SetValue(AreTransitionsAnimatedProperty, value); }
        }

        public static readonly BindableProperty ExpanderAutomationIdProperty =
            BindableProperty.Create(nameof(ExpanderAutomationId), typeof(string), typeof(CollapsableCard), null, propertyChanged: OnExpanderAutomationIdPropertyChanged, defaultBindingMode: BindingMode.OneWay);

        private static void OnExpanderAutomationIdPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = (CollapsableCard)bindable;
            control.expanderIcon.AutomationId = (string)newvalue;
        }

        public string ExpanderAutomationId
        {
            get { return (string)GetValue(ExpanderAutomationIdProperty); }
            set { SetValue(ExpanderAutomationIdProperty, value); }
        }

        /// <summary>
        /// Getter-only, so it is fixed once in the constructor and always runs OnToggle on this
        /// card.
        /// </summary>
        public ICommand ToggleCommand { get; }

        /// <summary>
        /// Optional. When null, expanding the card does not scroll anything.
        /// </summary>
        public static readonly BindableProperty ExtendedScrollviewProperty =
            BindableProperty.Create(nameof(ExtendedScrollview), typeof(ExtendedScrollview), typeof(CollapsableCard), null, defaultBindingMode: BindingMode.OneWay);

        public ExtendedScrollview ExtendedScrollview
        {
            get { return (ExtendedScrollview)GetValue(ExtendedScrollviewProperty); }
            set { SetValue(ExtendedScrollviewProperty, value); }
        }

        /// <summary>
        /// Created in the constructor, so it exists before any outside assignment to IsExpanded
        /// reaches OnIsExpandedPropertyChanged, which dereferences it.
        /// </summary>
        IAnimationStateMachine animationStateMachine;

        public CollapsableCard()
        {
            InitializeComponent();
            ToggleCommand = new Command(() => OnToggle(this, EventArgs.Empty));

            SetupAnimationStateMachine();
        }

        /// <summary>
        /// Sets IsExpanded and scrolls into view, but unlike OnToggle it raises no Expanded event.
        /// </summary>
        public void Expand()
        {
            if (!IsExpandable) return;

            IsExpanded = true;
            CheckExtendedScrollview();
        }

        /// <summary>
        /// Has no IsExpandable check and raises no Collapsed event.
        /// </summary>
        public void Collapse()
        {
            IsExpanded = false;
        }

        private void OnToggle(object sender, EventArgs e)
        {
            if (!IsExpandable) return;

            // Assigning IsExpanded here runs OnIsExpandedPropertyChanged, so the state change has
            // already started before the event below fires.
            IsExpanded = !IsExpanded;
            // Re-reads IsExpanded after the flip. For example, if it was false it is now true, and
            // Expanded is raised.
            if (IsExpanded)
            {
                Expanded.Invoke(this, EventArgs.Empty);
            }
            else
            {
                Collapsed.Invoke(this, EventArgs.Empty);
            }

            CheckExtendedScrollview();
        }

        private void CheckExtendedScrollview()
        {
            if (IsExpanded)
            {
                // The scroll is started without being awaited, so this method returns before
                // scrolling finishes.
                this.ExtendedScrollview?.ScrollToAsync(this);
            }
        }

        private void SetupAnimationStateMachine()
        {
            // The "Animation" name is passed along with the card to the state machine.
            animationStateMachine = new AnimationStateMachine(this, "Animation");

            animationStateMachine.AddState("Collapsed", OnCollapsedCallback);
            animationStateMachine.AddState("Expanded", OnExpandedCallback);

            // Both transitions run a linear 0 to 1 value over 200, handed to the callbacks below
            // on each tick.
            animationStateMachine.SetAnimation("Collapsed", "Expanded", new Animation(OnCollapsedToExpandedAnimationCallback, 0, 1, Easing.Linear), 200);
            animationStateMachine.SetAnimation("Expanded", "Collapsed", new Animation(OnExpandedToCollapsedAnimationCallback, 0, 1, Easing.Linear), 200);
        }

        /// <summary>
        /// The final state for "Collapsed": only the collapsed slot stays visible, and the icon
        /// turns back to 0 degrees about the X axis over 180 ms.
        /// </summary>
        private void OnCollapsedCallback()
        {
            collapsedContentControl.IsVisible = true;
            expandedContentControl.IsVisible = false;

            // Rotate icon
            expanderIcon.RotateXTo(0, 180, Easing.CubicOut);
        }

        /// <summary>
        /// The final state for "Expanded": it hides the collapsed slot and flips the icon to 180
        /// degrees about the X axis, turning it upside down.
        /// </summary>
        private void OnExpandedCallback()
        {
            collapsedContentControl.IsVisible = false;
            expandedContentControl.IsVisible = true;

            // Rotate icon
            expanderIcon.RotateXTo(180, 180, Easing.CubicOut);
        }

        /// <summary>
        /// Cross-fades from collapsed to expanded. At value 0.25 the collapsed slot has opacity
        /// 0.75 and the expanded slot 0.25. At 1 the collapsed slot is fully transparent.
        /// </summary>
        private void OnCollapsedToExpandedAnimationCallback(double value)
        {
            collapsedContentControl.Opacity = 1 - value;
            expandedContentControl.Opacity = value;

            // Both slots must stay visible during the fade, otherwise the hidden one would not
            // appear while its opacity rises. The state callbacks later set the final visibility.
            collapsedContentControl.IsVisible = true;
            expandedContentControl.IsVisible = true;
        }

        /// <summary>
        /// The reverse fade: collapsed opacity follows value and expanded follows 1 - value. So at
        /// value 0.25 the collapsed slot is at 0.25 and the expanded slot at 0.75.
        /// </summary>
        private void OnExpandedToCollapsedAnimationCallback(double value)
        {
            collapsedContentControl.Opacity = value;
            expandedContentControl.Opacity = 1 - value;

            collapsedContentControl.IsVisible = true;
            expandedContentControl.IsVisible = true;
        }
    }
}
