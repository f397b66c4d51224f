/*
 * Shows three rating choices and reports taps on them as FeedbackStatus values. Bindable
 * properties push font size, font family and per-choice text onto the child elements Negative,
 * Neutral and Positive through their change callbacks. A tap on a child raises its
 * FeedbackButtonSelected event, which is forwarded to FeedbackTappedCommand and does not change
 * the highlight itself. The highlight changes only when SelectedFeedbackStatus changes, for
 * example through its two-way binding, and ChangeUISelection then marks the matching child. The
 * constructor runs InitializeComponent first, because the children exist only after it.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Finetuner.Services.Feedback.Models;

namespace Finetuner.Controls.FeedbackControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackRatingControl : ContentView
    {
        #region Properties

        #region FontSizeProperty

        /// <summary>
        /// Copies the new size to all three children so they stay the same size. Change callbacks
        /// run only when the value actually changes, so until a different size is set the children
        /// keep whatever size they already had.
        /// </summary>
        private static void OnFontSizePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            FeedbackRatingControl control = (FeedbackRatingControl)bindable;
            double size = (double)newvalue;

            control.Negative.FontSize = size;
            control.Neutral.FontSize = size;
            control.Positive.FontSize = size;
        }

        /// <summary>
        /// The 15.0 default is never pushed to the children, because no change callback runs for
        /// the initial default.
        /// </summary>
        public static BindableProperty FontSizeProperty = BindableProperty.Create(
            propertyName: "FontSize",
            returnType: typeof(double),
            declaringType: typeof(FeedbackRatingControl),
            defaultValue: 15.0,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnFontSizePropertyChanged
        );

        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }

        #endregion

        #region FontFamilyProperty

        /// <summary>
        /// A null default means the children start with their own font family. Setting the property
        /// back to null after a value passes null to each child.
        /// </summary>
        private static void OnFontFamilyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            FeedbackRatingControl control = (FeedbackRatingControl)bindable;
            string fontFamily = (string)newvalue;

            control.Negative.FontFamily = fontFamily;
            control.Neutral.FontFamily = fontFamily;
            control.Positive.FontFamily = fontFamily;
        }

        public static BindableProperty FontFamilyProperty = BindableProperty.Create(
            propertyName: "FontFamily",
            returnType: typeof(string),
            declaringType: typeof(FeedbackRatingControl),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnFontFamilyPropertyChanged
        );

        public string FontFamily
        {
            get
            {
                return (string)GetValue(FontFamilyProperty);
            }
            set
            {
                SetValue(FontFamilyProperty, value);
            }
        }

        #endregion

        #region NegativeTextProperty

        /// <summary>
        /// The callback casts the new value to string and assigns it straight to the Negative
        /// child's Text.
        /// </summary>
        private static void OnNegativeButtonTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            FeedbackRatingControl control = (FeedbackRatingControl)bindable;
            control.Negative.Text = (string)newvalue;
        }

        /// <summary>
        /// The registered name is "NegativeButtonText", the same as the CLR property and not the
        /// field name, so bindings in markup use NegativeButtonText. With an empty-string default,
        /// the callback first runs when a non-empty text is set.
        /// </summary>
        public static BindableProperty NegativeTextProperty = BindableProperty.Create(
            propertyName: "NegativeButtonText",
            returnType: typeof(string),
            declaringType: typeof(FeedbackRatingControl),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnNegativeButtonTextPropertyChanged
        );

        public string NegativeButtonText
        {
            get
            {
                return (string)GetValue(NegativeTextProperty);
            }
            set
            {
                SetValue(NegativeTextProperty, value);
            }
        }

        #endregion

        #region NeutralTextProperty

        /// <summary>
        /// Same pattern as the negative text, applied to the Neutral child.
        /// </summary>
        private static void OnNeutralButtonTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            FeedbackRatingControl control = (FeedbackRatingControl)bindable;
            control.Neutral.Text = (string)newvalue;
        }

        public static BindableProperty NeutralTextProperty = BindableProperty.Create(
            propertyName: "NeutralButtonText",
            returnType: typeof(string),
            declaringType: typeof(FeedbackRatingControl),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnNeutralButtonTextPropertyChanged
        );

        public string NeutralButtonText
        {
            get
            {
                return (string)GetValue(NeutralTextProperty);
            }
            set
            {
                SetValue(NeutralTextProperty, value);
            }
        }

        #endregion

        #region PositiveTextProperty

        /// <summary>
        /// Same pattern as the negative text, applied to the Positive child.
        /// </summary>
        private static void OnPositiveButtonTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            FeedbackRatingControl control = (FeedbackRatingControl)bindable;
            control.Positive.Text = (string)newvalue;
        }

        public static BindableProperty PositiveTextProperty = BindableProperty.Create(
            propertyName: "PositiveButtonText",
            returnType: typeof(string),
            declaringType: typeof(FeedbackRatingControl),
            defaultValue: "",
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnPositiveButtonTextPropertyChanged
        );

        public string PositiveButtonText
        {
            get
            {
                return (string)GetValue(PositiveTextProperty);
            }
            set
            {
                SetValue(PositiveTextProperty, value);
            }
        }

        #endregion

        #region SelectedFeedbackStatusProperty

        /// <summary>
        /// The value is converted to text and parsed back into FeedbackStatus, so an enum value
        /// round-trips by name, for example "Positive" becomes FeedbackStatus.Positive.
        /// Enum.TryParse also accepts numeric strings, so an integer with no named member parses
        /// successfully and reaches ChangeUISelection, where it matches no case.
        /// </summary>
        private static void OnSelectedFeedbackStatusPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            FeedbackRatingControl control = (FeedbackRatingControl)bindable;
            if (Enum.TryParse(newvalue.ToString(), out FeedbackStatus status))
            {
                control.ChangeUISelection(status);
            }
            else
            {
                // Any value whose text is neither a member name nor a number cannot be parsed and
                // raises this exception.
                throw new ArgumentException("Cannot cast object to the FeedbackStatus enum type.", nameof(newvalue));
            }
        }

        /// <summary>
        /// Two-way by default, so a value set here flows back to the bound source. The None default
        /// does not trigger the callback, so the constructor clears every selection itself.
        /// </summary>
        public static BindableProperty SelectedFeedbackStatusProperty = BindableProperty.Create(
            propertyName: "SelectedFeedbackStatus",
            returnType: typeof(FeedbackStatus),
            declaringType: typeof(FeedbackRatingControl),
            defaultValue: FeedbackStatus.None,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OnSelectedFeedbackStatusPropertyChanged
        );

        public FeedbackStatus SelectedFeedbackStatus
        {
            get
            {
                return (FeedbackStatus)GetValue(SelectedFeedbackStatusProperty);
            }
            set
            {
                SetValue(SelectedFeedbackStatusProperty, value);
            }
        }

        #endregion

        #region FeedbackTappedCommandProperty

        /// <summary>
        /// Has no change callback, so the command is read only at the moment a child is tapped.
        /// </summary>
        public static readonly BindableProperty FeedbackTappedCommandProperty = BindableProperty.Create(
            propertyName: nameof(FeedbackTappedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(FeedbackRatingControl),
            defaultValue: default(ICommand),
            defaultBindingMode: BindingMode.OneWay
        );

        public ICommand FeedbackTappedCommand
        {
            get => (ICommand)GetValue(FeedbackTappedCommandProperty);
            set => SetValue(FeedbackTappedCommandProperty, value);
        }

        #endregion

        #endregion

        /// <summary>
        /// Event wiring and selection reset both reach the child elements, so they must follow
        /// InitializeComponent.
        /// </summary>
        public FeedbackRatingControl()
        {
            InitializeComponent();

            SetupClickEvents();
            SetupSelectedButtons();
        }

        /// <summary>
        /// Leaves the control with nothing highlighted, which matches the None default of
        /// SelectedFeedbackStatus.
        /// </summary>
        private void SetupSelectedButtons()
        {
            Negative.IsSelected = false;
            Neutral.IsSelected = false;
            Positive.IsSelected = false;
        }

        /// <summary>
        /// All three children share one handler, which receives the status that the tapped child
        /// reports.
        /// </summary>
        private void SetupClickEvents()
        {
            Negative.FeedbackButtonSelected += SelectionChanged;
            Neutral.FeedbackButtonSelected += SelectionChanged;
            Positive.FeedbackButtonSelected += SelectionChanged;
        }

        /// <summary>
        /// A tap does not touch IsSelected. If no command is bound or CanExecute returns false, the
        /// tap is dropped and the highlight stays as it was.
        /// </summary>
        private void SelectionChanged(FeedbackStatus status)
        {
            if (FeedbackTappedCommand == null) return;
            if (!FeedbackTappedCommand.CanExecute(status)) return;
            FeedbackTappedCommand.Execute(status);
        }

        /// <summary>
        /// Each handled case leaves exactly one child selected. None, or any other value, matches
        /// no case and keeps the previous highlight, so setting None after Positive leaves Positive
        /// shown as selected.
        /// </summary>
        private void ChangeUISelection(FeedbackStatus status)
        {
            switch (status)
            {
                case FeedbackStatus.Negative:
                    Positive.IsSelected = false;
                    Negative.IsSelected = true;
                    Neutral.IsSelected = false;
                    break;
                case FeedbackStatus.Neutral:
                    Positive.IsSelected = false;
                    Neutral.IsSelected = true;
                    Negative.IsSelected = false;
                    break;
                case FeedbackStatus.Positive:
                    Negative.IsSelected = false;
                    Neutral.IsSelected = false;
                    Positive.IsSelected = true;
                    break;
            }
        }
    }
}
