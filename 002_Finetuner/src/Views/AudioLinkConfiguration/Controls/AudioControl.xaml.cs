/*
 * A reusable view with a title and three toggle elements named left, right and mix, each kept in
 * step with a bindable bool property. Pressing an element runs its command, which flips the
 * matching property. The property-changed callback then copies the new value into that element's
 * IsSelected, so the element's look always follows the property rather than being set directly.
 * Every property defaults to TwoWay binding, so a toggle also writes back to whatever source is
 * bound. IsBilateral shows or hides the left and right grids and both separators as one group.
 */
using Finetuner.Controls.Cards;
using Finetuner.Controls.Checkbox;
using Finetuner.Controls.Switches;
using Finetuner.Resource;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.AudioLinkConfiguration.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AudioControl : ContentView
    {
        public AudioControl()
        {
            // This must run before the command assignments below, because it creates the named
            // elements that they and the static callbacks dereference.
            InitializeComponent();

            left.Command = new Command(OnLeftPressed);
            right.Command = new Command(OnRightPressed);
            mix.Command = new Command(OnMixPressed);
        }

        #region -- Public Properties --

        /// <summary>
        /// A change to Title is copied into the title element's Text. The callback runs only when
        /// the value actually changes, so the empty default never reaches the element through it.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(propertyName: nameof(Title),
                                    returnType: typeof(string),
                                    declaringType: typeof(AudioControl),
                                    defaultValue: "",
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: OnTitlePropertyChanged);
        /// <summary>
        /// Bindable property callbacks are static and receive the owning instance, so each one
        /// casts it back to AudioControl to reach its named elements.
        /// </summary>
        static void OnTitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AudioControl typedBindable = (AudioControl)bindable;
            typedBindable.title.Text = (string)newValue;
        }
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Defaults to true. Setting it to false hides leftGrid, rightGrid, separator1 and
        /// separator2 together, and setting it back shows all four again.
        /// </summary>
        public static readonly BindableProperty IsBilateralProperty =
            BindableProperty.Create(propertyName: nameof(IsBilateral),
                                    returnType: typeof(bool),
                                    declaringType: typeof(AudioControl),
                                    defaultValue: true,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: OnIsBilateralPropertyChanged);
        static void OnIsBilateralPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AudioControl typedBindable = (AudioControl)bindable;
            typedBindable.leftGrid.IsVisible = (bool)newValue;
            typedBindable.rightGrid.IsVisible = (bool)newValue;
            typedBindable.separator1.IsVisible = (bool)newValue;
            typedBindable.separator2.IsVisible = (bool)newValue;
        }
        public bool IsBilateral
        {
            get => (bool)GetValue(IsBilateralProperty);
            set => SetValue(IsBilateralProperty, value);
        }

        /// <summary>
        /// Left, Right and Mix are independent: setting one never clears the others, so any
        /// combination of the three can be selected at once.
        /// </summary>
        public static readonly BindableProperty LeftProperty =
            BindableProperty.Create(propertyName: nameof(Left),
                                    returnType: typeof(bool),
                                    declaringType: typeof(AudioControl),
                                    defaultValue: false,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: OnLeftPropertyChanged);
        static void OnLeftPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AudioControl typedBindable = (AudioControl)bindable;
            typedBindable.left.IsSelected = (bool)newValue;
        }
        public bool Left
        {
            get => (bool)GetValue(LeftProperty);
            set => SetValue(LeftProperty, value);
        }

        public static readonly BindableProperty RightProperty =
            BindableProperty.Create(propertyName: nameof(Right),
                                    returnType: typeof(bool),
                                    declaringType: typeof(AudioControl),
                                    defaultValue: false,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: OnRightPropertyChanged);
        static void OnRightPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AudioControl typedBindable = (AudioControl)bindable;
            typedBindable.right.IsSelected = (bool)newValue;
        }
        public bool Right
        {
            get => (bool)GetValue(RightProperty);
            set => SetValue(RightProperty, value);
        }

        public static readonly BindableProperty MixProperty =
            BindableProperty.Create(propertyName: nameof(Mix),
                                    returnType: typeof(bool),
                                    declaringType: typeof(AudioControl),
                                    defaultValue: false,
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: OnMixPropertyChanged);
        static void OnMixPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AudioControl typedBindable = (AudioControl)bindable;
            typedBindable.mix.IsSelected = (bool)newValue;
        }
        public bool Mix
        {
            get => (bool)GetValue(MixProperty);
            set => SetValue(MixProperty, value);
        }

        #endregion -- Public Properties --

        /// <summary>
        /// The command parameter is ignored. For example, if Left is false, a press sets it to
        /// true, the callback sets left.IsSelected to true, and the TwoWay binding pushes true to
        /// the source.
        /// </summary>
        void OnLeftPressed(object obj)
        {
            Left = !Left;
        }

        /// <summary>
        /// Right toggles the same way, updating right.IsSelected through its callback.
        /// </summary>
        void OnRightPressed(object obj)
        {
            Right = (!Right);
        }

        /// <summary>
        /// Mix toggles the same way, updating mix.IsSelected through its callback, regardless of
        /// the state of Left or Right.
        /// </summary>
        void OnMixPressed(object obj)
        {
            Mix = (!Mix);
        }

    }
}
